using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using NLog;

namespace BrivaRia.Managers.Diagnostics.Port
{
    public class PortScanner
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Each entry is probed on its own and produces its own report line, so the report has one
        /// line per entry, in this order.
        /// </summary>
        private readonly List<Port> _portsList = new List<Port>
                                                    {
                                                        new Port(80),
                                                        new Port(80),
                                                        new Port(81),
                                                        new Port(21),
                                                        new Port(20),
                                                        new Port(23),
                                                        new Port(1443),
                                                        new Port(7443),
                                                        new Port(8443),
                                                        new Port(1194),
                                                        new Port(2433),
                                                        new Port(3433),
                                                        new Port(443),
                                                        new Port(53),
                                                        new Port(8080),
                                                        new Port(3128),
                                                        new Port(500),
                                                        new Port(4500),
                                                        new Port(31001),
                                                        new Port(32101),
                                                        new Port(33203),
                                                        new Port(34678),
                                                        new Port(35000),
                                                        new Port(36001),
                                                        new Port(37069),
                                                        new Port(38766),
                                                        new Port(39238),
                                                        new Port(40001),
                                                        new Port(51820)
                                                    };

        public string Status()
        {
            var ports = new StringBuilder();
            ports.AppendLine("Checking UPD and TCP connections for: 8.8.8.8");
            if (!CheckHost())
            {
                ports.AppendLine("Ping to 8.8.8.8 hasn't passed, check your internet connection or server is not available.");
                return ports.ToString();
            }
            try
            {
                // ForAll runs Information on several threads at once; each Port writes only its
                // own fields, so the probes share no state, and the slow timeouts overlap instead
                // of adding up port by port.
                _portsList.AsParallel().ForAll(port => port.Information());
                // Lines are appended only after all probes finish and on this thread alone, since
                // StringBuilder is not shared with the parallel workers; the order follows the
                // list, not completion.
                _portsList.ForEach(port =>
                                        ports.AppendLine(port.ToString()));
            }
            catch (Exception ex)
            {
                // Exceptions from ForAll arrive wrapped in an AggregateException; if it fails, no
                // port lines are added, and the report ends with the error notice.
                Logger.Error(ex, "Ports information collection error");
                ports.AppendLine("There was an error while collecting ports information: ");
            }
            return ports.ToString();
        }


        /// <summary>
        /// Returns true only for a successful echo reply within 5000 ms; any exception raised by
        /// the ping is logged and treated as unreachable.
        /// </summary>
        private static bool CheckHost()
        {
            try
            {
                var ping = new Ping();

                var reply = ping.Send("8.8.8.8", 5000);

                Logger.Info("Check host: {Status}", reply?.Status);

                return reply != null && reply.Status == IPStatus.Success;
            }
            catch (Exception e)
            {
                Logger.Error(e, "Ping errors");
                return false;
            }
        }
    }
}
