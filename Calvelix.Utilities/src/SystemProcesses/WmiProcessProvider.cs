/*
 * Looks up running Windows processes by querying WMI's Win32_Process class in root/cimv2, with
 * FluentResults carrying success or failure. Each public lookup builds a WQL string and passes it
 * to ExecuteQuery, which turns each returned CIM instance into a ProcessDetails. The lookup then
 * picks a single process from those results.
 */
using FluentResults;
using Calvelix.Utilities.Cim;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Management.Infrastructure;
using System.IO;

namespace Calvelix.Utilities.SystemProcesses
{
    public class WmiProcessProvider : IProcessProvider
    {
        public Result<ProcessDetails> GetProcessDetailsById(int processId)
        {
            string query = $"SELECT ProcessId, ExecutablePath, CommandLine FROM Win32_Process WHERE ProcessId = {processId}";
            return ExecuteQuery(query).Map(x => x.First());
        }

        public Result<ProcessDetails> GetProcessDetailsByPath(string path)
        {
            // The query filters on the file name only, e.g. "C:\Apps\tool.exe" becomes Name =
            // "tool.exe". The full path is then compared ignoring case to choose among processes
            // that share that name.
            string name = Path.GetFileName(path);
            string query = "SELECT ProcessId, ExecutablePath, CommandLine FROM Win32_Process WHERE Name = \"" + EscapeWql(name) + "\"";
            return ExecuteQuery(query).Bind(x => x.FirstOrDefault(p => string.Equals(p.Path, path, StringComparison.OrdinalIgnoreCase)) is { } process
                ? Result.Ok(process)
                : Result.Fail<ProcessDetails>("No running process has this path."));
        }

        public Result<ProcessDetails> GetWindowsStoreProcessDetailsByName(string name)
        {
            // The % wildcards on both sides let the name match anywhere inside ExecutablePath, and
            // the first match is returned.
            string query = "SELECT ProcessId, ExecutablePath, CommandLine FROM Win32_Process WHERE ExecutablePath like '%" + EscapeWql(name) + "%'";
            return ExecuteQuery(query).Map(x => x.First());
        }

        private static string EscapeWql(string value)
        {
            // Backslashes are doubled first so that the backslashes added before quotes are not
            // doubled again, e.g. a"b becomes a\"b. A null value stays null.
            return value?.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'");
        }

        private static Result<IEnumerable<ProcessDetails>> ExecuteQuery(string query)
        {
            // Select is deferred, so each instance is mapped only when the caller enumerates the
            // results.
            return CimInstanceProvider.GetCimInstances("root/cimv2", query).Map(x => x.Select(MapToProcessDetails));
        }

        private static ProcessDetails MapToProcessDetails(CimInstance instance)
        {
            // WMI reports ProcessId as an unsigned 32-bit value, so it is unboxed as uint before
            // the conversion to int.
            return new ProcessDetails(
                (int)(uint)instance.CimInstanceProperties["ProcessId"]?.Value,
                (string)instance.CimInstanceProperties["ExecutablePath"]?.Value,
                (string)instance.CimInstanceProperties["CommandLine"]?.Value);
        }
    }
}
