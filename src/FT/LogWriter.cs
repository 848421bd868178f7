/*
 * Appends timestamped, pipe-separated lines to one file per log name per day under the
 * application's Logs folder, with a shared lock serializing writes from threads in this process.
 */
using System;
using System.IO;

namespace FT
{
    public static class LogWriter
    {
        private static readonly object fileLock = new object();

        // Appends "time | page | method | message" to Logs/<logName>_yyyyMMdd.log in the site folder.
        public static void WriteLog(string pageName, string methodName, string message, string logName = "Log")
        {
            // The time is read once, so the line's timestamp and the file's date stay in step even
            // when a call spans midnight.
            DateTime now = DateTime.Now;
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            string line = now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " | " + pageName + " | " + methodName + " | " + message + Environment.NewLine;
            lock (fileLock)
            {
                // Creating an existing folder does nothing, so every call can safely ensure it
                // before appending.
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, logName + "_" + now.ToString("yyyyMMdd") + ".log"), line);
            }
        }
    }
}
