/*
 * Wraps ILog so that entries carry a "[source] - " prefix. The exception-only overload logs the
 * exception's own Message as the text.
 */
using System;
using Resto.Front.Api;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Extensions
{
    /// <summary>
    /// Записи лога с указанием источника
    /// </summary>
    public static class LogExtensions
    {
        public static void Info(this ILog log, string source, string message)
        {
            log.Info($"[{source}] - {message}");
        }

        public static void Error(this ILog log, Exception exception)
        {
            // Reads exception.Message first, so the exception passed in must not be null.
            log.Error(exception.Message, exception);
        }

        public static void Error(this ILog log, Exception exception, string source, string message)
        {
            log.Error($"[{source}] - {message}", exception);
        }
    }
}
