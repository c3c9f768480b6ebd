/*
 * Runs a fixed set of network command-line tools, captures each one's output, and returns all of
 * it as one text report. The commands run concurrently through PLINQ, and each gets a fresh
 * provider from the injected factory. Results are stored on the shared Tool objects. The report is
 * then assembled one tool at a time in list order, so the output order matches the list regardless
 * of which command finished first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NLog;
using BrivaRia.Managers.Diagnostics.Processing;

namespace BrivaRia.Managers.Diagnostics
{
    public class InternetManager
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly ProcessOutputLogsProviderFactory _outputLogsProviderFactory;
        
        public InternetManager(
            ProcessOutputLogsProviderFactory outputLogsProviderFactory)
        {
            _outputLogsProviderFactory = outputLogsProviderFactory;
        }
        
        /// <summary>
        /// This nested subclass only names the list's element type and adds no behaviour over
        /// Processing.Tool.
        /// </summary>
        private class Tool : Processing.Tool
        {
            public Tool(string command, string arguments, string logFileName = null) : base(command, arguments, logFileName)
            {
            }
        }
        
        /// <summary>
        /// The list belongs to the instance, and its Tool objects are reused across calls, so each
        /// call overwrites Output. A tool whose run throws keeps whatever Output it held before.
        /// </summary>
        private readonly List<Tool> _tools = new List<Tool>
            {
                new Tool( "ping", "8.8.8.8", "PingGoogle.log"),
                new Tool( "netsh", "int ip show ipac", "NetshIpShowIpAllCompartments.log"),
                new Tool( "netsh", "int ip show route", "NetshIpShowRoutev4.log"),
                new Tool( "netsh", "int ip show route level=verbose", "NetshIpShowRoutev4Verbose.log"),
                new Tool( "netsh", "int ipv6 show route", "NetshIpv6ShowRoutev6.log"),
                new Tool( "netsh", "int ipv6 show route level=verbose", "NetshIpShowRoutev6Verbose.log"),
                new Tool( "netsh", "wlan show all", "NetshWlanShowAll.log"),
                new Tool( "netsh", "lan show interfaces", "NetshLanShowInterfaces.log"),
                new Tool( "netsh", "int ip show config", "NetshIpShowConfig.log"),
                new Tool( "route", "print", "RoutePrint.log"),
                new Tool( "pktmon", "list", "PktmonList.log")
            };
        
        public string GetInternetInfo()
        {
            Logger.Info("Collecting internet data");

            var internetInfo = new StringBuilder("Internet diagnostics\n");

            // ForAll returns only after every tool has finished, so the sequential pass below sees
            // all outputs. Each lambda writes only its own tool's Output.
            _tools.AsParallel().ForAll(tool =>
            {
                try
                {
                    // A new provider is created for each tool, so concurrent runs never share one
                    // provider instance.
                    tool.Output = _outputLogsProviderFactory.Create().GetLog(
                        tool.Command,
                        tool.Arguments);
                }
                catch (System.Exception e)
                {
                    Logger.Error(e, "Failed to run {0} {1}", tool.Command, tool.Arguments);
                }
            });

            _tools.ForEach(output =>
            {
                // The text for each entry comes from Tool.ToString.
                internetInfo.AppendLine(output.ToString());
            });
            
            return internetInfo.ToString();
        }
        
    }
}
