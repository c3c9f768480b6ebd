/*
 * Runs a fixed list of netsh, wmic and pktmon commands concurrently and writes their combined
 * output to the log; nothing is returned. Each command runs through PLINQ with a fresh provider
 * from the injected factory, and its output is stored on the shared Tool objects. The text is
 * assembled in list order only after every command has finished.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NLog;
using BrivaRia.Managers.Diagnostics.Processing;

namespace BrivaRia.Managers.Network
{
    public class NetworkManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly ProcessOutputLogsProviderFactory _outputLogsProviderFactory;

        public NetworkManager(
            ProcessOutputLogsProviderFactory outputLogsProviderFactory)
        {
            _outputLogsProviderFactory = outputLogsProviderFactory;
        }

        private class Tool : Managers.Diagnostics.Processing.Tool
        {
            public Tool(string command, string arguments, string logFileName = null) : base(command, arguments,
                logFileName)
            {
            }
        }

        /// <summary>
        /// The list belongs to the instance and its Tool objects are reused, so a command that
        /// throws keeps whatever Output it held from before.
        /// </summary>
        private readonly List<Tool> _tools = new List<Tool>
        {
            new Tool("netsh", "int ip show interface", "NetshIpShowInterface.log"),
            new Tool("netsh", "int tcp show global", "NetshTcpShowGlobal.log"),
            new Tool("netsh", "int tcp show supplemental", "NetshTcpShowSupplemental.log"),
            new Tool("wmic", "nicconfig list brief", "WmicNicConfigListBrief.log"),
            new Tool("wmic", "nic list brief", "WmicNicListBrief.log"),
            new Tool("pktmon", "start --comp all --pkt-size 0 --timeout 300 --capture", "PktmonCapture.log"),
            new Tool("pktmon", "start --etw", "PktmonEtw.log"),
            new Tool("pktmon", "--help", "Pktmom.log"),
            new Tool("pktmon", "counters", "PktmonCounters.log")
        };

        public void ResetNetwork()
        {
            Logger.Info("Getting network logs");

            var networkLogs = new StringBuilder();

            // ForAll blocks until every command has returned, so the sequential pass below sees
            // all outputs.
            _tools.AsParallel().ForAll(tool =>
            {
                try
                {
                    tool.Output = _outputLogsProviderFactory.Create().GetLog(
                        tool.Command,
                        tool.Arguments);
                }
                catch (System.Exception e)
                {
                    Logger.Error(e, "Failed to run {0} {1}", tool.Command, tool.Arguments);
                }
            });

            _tools.ForEach(output => { networkLogs.AppendLine(output.ToString()); });

            // The whole report is written as a single Info log entry.
            Logger.Info(networkLogs.ToString());
        }
    }
}
