/*
 * Wraps an ILog given at construction and passes every info, warning and error call to it with the
 * same arguments. Because it implements both ILogService and ILog, it can be handed to code
 * expecting either interface.
 */
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Resto.Front.Api;
using System;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Services
{
    public class LogService : ILogService, ILog
    {
        /// <summary>
        /// The wrapped log; it is never null after construction.
        /// </summary>
        private readonly ILog _log;

        public LogService(ILog log)
        {
            // A null log throws ArgumentNullException here, so none of the methods below needs its
            // own null check.
            _log = log ?? throw new ArgumentNullException(nameof(log));
        }

        /// <summary>
        /// Each method calls the same-named method on the wrapped log with its arguments unchanged.
        /// </summary>
        public void Info(string message) { _log.Info(message); }
        public void InfoFormat(string format, object arg) { _log.InfoFormat(format, arg); }
        public void InfoFormat(string format, object arg0, object arg1) { _log.InfoFormat(format, arg0, arg1); }
        public void InfoFormat(string format, object arg0, object arg1, object arg2) { _log.InfoFormat(format, arg0, arg1, arg2); }
        /// <summary>
        /// Calls with one to three format arguments bind to the fixed overloads above; four or more
        /// go through this params array.
        /// </summary>
        public void InfoFormat(string format, params object[] args) { _log.InfoFormat(format, args); }
        public void Warn(string message) { _log.Warn(message); }
        public void WarnFormat(string format, object arg) { _log.WarnFormat(format, arg); }
        public void WarnFormat(string format, object arg0, object arg1) { _log.WarnFormat(format, arg0, arg1); }
        public void WarnFormat(string format, object arg0, object arg1, object arg2) { _log.WarnFormat(format, arg0, arg1, arg2); }
        public void WarnFormat(string format, params object[] args) { _log.WarnFormat(format, args); }
        public void Error(string message) { _log.Error(message); }
        /// <summary>
        /// The message and the exception are passed through in the same order.
        /// </summary>
        public void Error(string message, Exception exception) { _log.Error(message, exception); }
        public void ErrorFormat(string format, object arg) { _log.ErrorFormat(format, arg); }
        public void ErrorFormat(string format, object arg0, object arg1) { _log.ErrorFormat(format, arg0, arg1); }
        public void ErrorFormat(string format, object arg0, object arg1, object arg2) { _log.ErrorFormat(format, arg0, arg1, arg2); }
        public void ErrorFormat(string format, params object[] args) { _log.ErrorFormat(format, args); }
    }
}
