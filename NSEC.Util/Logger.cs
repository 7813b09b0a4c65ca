using System;

namespace NSEC.Util
{
    public enum LOG_LEVEL
    {
        ERROR
    }

    public class Logger
    {
        /// <summary>
        /// Written the way the rest of the code logs: to an attached debugger.
        /// </summary>
        public static void Log(LOG_LEVEL level, Exception ex, string message)
        {
            System.Diagnostics.Debugger.Log((int)level, level.ToString(),
                level + "!" + message + (ex == null ? string.Empty : " " + ex.Message + ex.StackTrace));
        }
    }
}
