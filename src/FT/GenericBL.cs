/*
 * Gives pages two static helpers: WriteLog passes errors to LogWriter under the "ErrorLog" name,
 * and WAVE_API_KEY reads that appSettings entry, null when absent.
 */
using System.Configuration;

namespace FT.GenericBL
{
    public static class ErrorLog
    {
        public static void WriteLog(string pageName, string methodName, string message)
        {
            LogWriter.WriteLog(pageName, methodName, message, "ErrorLog");
        }
    }

    public static class ConfigManager
    {
        public static string WAVE_API_KEY
        {
            get { return ConfigurationManager.AppSettings["WAVE_API_KEY"]; }
        }
    }
}
