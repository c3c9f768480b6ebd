/*
 * Holds a command and its arguments to run, a header for its section, and its output once set.
 * ToString joins the header and output with a newline, and the output is empty until assigned.
 */
using System;

namespace BrivaRia.Managers.Diagnostics.Processing
{
    public class Tool
    {
        private readonly string _header;
        private string _output;
        private readonly string _command;
        private readonly string _args;

        public Tool(string command, string arguments, string header)
        {
            _command = command;
            _args = arguments;
            _header = header;
        }

        public string Command
        {
            get { return _command; }
        }

        public string Arguments
        {
            get { return _args; }
        }

        /// <summary>
        /// Write-only; the text is read back only through ToString.
        /// </summary>
        public string Output
        {
            set { _output = value; }
        }

        public override string ToString()
        {
            return _header + Environment.NewLine + _output;
        }
    }
}
