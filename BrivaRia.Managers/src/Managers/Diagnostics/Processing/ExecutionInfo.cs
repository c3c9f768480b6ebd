/*
 * Immutable result of running a process, holding its exit code and its standard and error output,
 * with null text stored as empty strings.
 */
namespace BrivaRia.Managers.Diagnostics.Processing
{
    public sealed class ExecutionInfo
    {
        public ExecutionInfo(int? exitCode, string output = null, string errorOutput = null)
        {
            ExitCode = exitCode;
            Output = output ?? "";
            ErrorOutput = errorOutput ?? "";
        }

        public string Output { get; }
        public string ErrorOutput { get; }
        /// <summary>
        /// A null exit code counts as failure, as does any nonzero code.
        /// </summary>
        public bool Succeeded => ExitCode != null && ExitCode == 0;
        public int? ExitCode { get; }
    }
}
