/*
 * Restarts the application by launching a hidden cmd shell that waits six seconds and then reruns
 * this process's command line without its language switch. It starts a new instance but does not
 * end the current one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.Application.Processes.Strategies;

public class ApplicationRestart : IProcessStrategy
{
    public Task Execute()
    {
        return RestartApplication();
    }

    private static Task RestartApplication()
    {
        var processArgs = RemoveLanguageArgs(Environment.GetCommandLineArgs());
        var scriptParams = $"/s /c \"timeout 6 & \"{processArgs[0]}\" {string.Join(" ", processArgs.Skip(1))}\"";
        Process.Start(new ProcessStartInfo("cmd", scriptParams)
        {
            CreateNoWindow = true,
            WindowStyle = ProcessWindowStyle.Hidden
        });
        return Task.CompletedTask;
    }
    
    private static List<string> RemoveLanguageArgs(string[] args)
    {
        // Drops the first "--language" and the value after it, so app.exe --language de --x
        // becomes app.exe --x.
        var languageArgsIndex = Array.IndexOf(args, "--language");
        if (languageArgsIndex >= 0)
        {
            return args.Take(languageArgsIndex).Concat(args.Skip(languageArgsIndex + 2)).ToList();
        }

        return args.ToList();
    }
}
