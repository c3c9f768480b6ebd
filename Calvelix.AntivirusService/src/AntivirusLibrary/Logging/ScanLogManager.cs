/*
 * Hands out NLog loggers named by the requesting type's full name plus "_Scanner".
 */
using NLog;

namespace Calvelix.AntivirusLibrary.Logging {
    public static class ScanLogManager {
        public static ILogger GetLogger<T>() {
            return LogManager.GetLogger($"{typeof(T).FullName}_Scanner");
        }
    }
}
