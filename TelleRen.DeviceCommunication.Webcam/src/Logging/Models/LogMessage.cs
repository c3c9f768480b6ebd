/*
 * An immutable record of one trace event converted for the application, holding its NLog level,
 * its time stamp and its formatted text, all set once through the constructor.
 */
using System;
using NLog;

namespace TelleRen.DeviceCommunication.Webcam.Logging.Models
{
    public class LogMessage
    {
        private readonly LogLevel _level;
        private readonly DateTime _timeStamp;
        private readonly string _formattedMessage;

        public LogMessage(LogLevel level, DateTime timeStamp, string formattedMessage)
        {
            _timeStamp = timeStamp;
            _formattedMessage = formattedMessage;
            _level = level;
        }

        public LogLevel Level => _level;

        public DateTime TimeStamp => _timeStamp;

        public string FormattedMessage => _formattedMessage;
    }
}
