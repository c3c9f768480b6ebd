using System.Text;
using NLog;
using BrivaRia.Managers.Diagnostics.Processing;

namespace BrivaRia.Managers.Diagnostics;

/// <summary>
/// Lists the installed .NET runtimes and SDKs through the dotnet host and returns the output as one
/// text block.
/// </summary>
public class DotNetManager
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly ProcessOutputLogsProviderFactory _outputLogsProviderFactory;

    /// <summary>
    /// These Tool objects live for the whole instance, and each call overwrites their Output.
    /// </summary>
    private readonly List<Tool> _tools = new()
    {
        new Tool("dotnet", "--list-runtimes", "DotNetListRuntimes.log"),
        new Tool("dotnet", "--list-sdks", "DotNetListSdks.log")
    };

    public DotNetManager(ProcessOutputLogsProviderFactory outputLogsProviderFactory)
    {
        _outputLogsProviderFactory = outputLogsProviderFactory;
    }

    /// <summary>
    /// Runs the commands one after another, in list order. Nothing here catches, so a failing
    /// command ends this call and, through Task.WhenAll in CollectDiagnostics, the whole archive.
    /// </summary>
    public string GetDotNetInfo()
    {
        Logger.Info("Collecting .NET info");

        var dotNetInfo = new StringBuilder(".NET diagnostics\n");

        foreach (var tool in _tools)
        {
            tool.Output = _outputLogsProviderFactory.Create().GetLog(tool.Command, tool.Arguments);
            dotNetInfo.AppendLine(tool.ToString());
        }

        return dotNetInfo.ToString();
    }
}
