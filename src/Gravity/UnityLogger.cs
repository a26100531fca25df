/*
 * Sends log output to Unity's console behind ILogger. Each message is tagged with its level and
 * the full name of the type the logger was made for. Two static settings shared by every instance
 * gate the output: a minimum level, Error by default, and a substring filter on the type name,
 * where an empty filter passes all types. Each method returns early when its level is below the
 * minimum or the filter fails. Otherwise it prefixes the format and forwards it to LogFormat,
 * LogWarningFormat or LogErrorFormat. The Exception overloads pass the exception to LogException
 * without the prefix.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

namespace Gravity
{
    public class UnityLogger : ILogger
    {
        public enum LogLevel
        {
            Trace,
            Debug,
            Info,
            Warn,
            Error,
            Fatal,
        }

        private string typeName;
        /// <summary>
        /// Compared by enum order, with Trace lowest; with Error set, only Error and Fatal calls
        /// print.
        /// </summary>
        private static LogLevel logLevel = LogLevel.Error;
        private static string typeFilter = string.Empty;

        public UnityLogger(Type type)
        {
            typeName = type.FullName;
        }
        
        private bool CheckFilter()
        {
            if (string.IsNullOrEmpty(typeFilter))
                return true;

            // Plain substring test, for example filter "Chicken" passes
            // "Gravity.Chicken.ServerServiceWrapper".
            if (typeName.Contains(typeFilter))
                return true;

            return false;
        }

        private string UpdateFormatString(LogLevel level, string format)
        {
            // For example, Warn with type Gravity.NetworkMessageHandlers and format "Replace {0}"
            // gives "Warn|Gravity.NetworkMessageHandlers|Replace {0}". The caller's placeholders
            // survive for the later LogFormat call with args.
            format = string.Format("{0}|{1}|{2}", level, typeName, format);

            return format;
        }
        
        public void Trace(string format, params object[] args)
        {
            if (logLevel > LogLevel.Trace)
                return;

            if (!CheckFilter()) return;

            format = UpdateFormatString(LogLevel.Trace, format);

            UnityEngine.Debug.LogFormat(format, args);
        }

        public void Debug(string format, params object[] args)
        {
            if (logLevel > LogLevel.Debug)
                return;

            if (!CheckFilter()) return;

            format = UpdateFormatString(LogLevel.Debug, format);

            UnityEngine.Debug.LogFormat(format, args);
        }

        public void Info(string format, params object[] args)
        {
            if (logLevel > LogLevel.Info)
                return;

            if (!CheckFilter()) return;

            format = UpdateFormatString(LogLevel.Info, format);

            UnityEngine.Debug.LogFormat(format, args);
        }

        public void Warn(string format, params object[] args)
        {
            if (logLevel > LogLevel.Warn)
                return;

            if (!CheckFilter()) return;

            format = UpdateFormatString(LogLevel.Warn, format);

            UnityEngine.Debug.LogWarningFormat(format, args);
        }

        public void Error(string format, params object[] args)
        {
            if (logLevel > LogLevel.Error)
                return;

            if (!CheckFilter()) return;

            format = UpdateFormatString(LogLevel.Error, format);

            UnityEngine.Debug.LogErrorFormat(format, args);
        }

        public void Error(Exception ex)
        {
            if (logLevel > LogLevel.Error)
                return;

            if (!CheckFilter()) return;

            UnityEngine.Debug.LogException(ex);
        }

        public void Fatal(string format, params object[] args)
        {
            if (logLevel > LogLevel.Fatal)
                return;

            if (!CheckFilter()) return;

            format = UpdateFormatString(LogLevel.Fatal, format);

            // Fatal prints with the same console severity as Error; only the "Fatal" prefix tells
            // them apart.
            UnityEngine.Debug.LogErrorFormat(format, args);
        }

        public void Fatal(Exception ex)
        {
            if (logLevel > LogLevel.Fatal)
                return;

            if (!CheckFilter()) return;

            UnityEngine.Debug.LogException(ex);
        }
    }

}
