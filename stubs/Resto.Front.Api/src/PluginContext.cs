// Stand-in for the POS host's plug-in SDK (Resto.Front.Api): written from this project's own calls.
using System;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api
{
    /// <summary>A plug-in; disposing it unloads it.</summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
    }

    public interface ILog
    {
        void Info(string message);
        void InfoFormat(string format, object arg);
        void InfoFormat(string format, object arg0, object arg1);
        void InfoFormat(string format, object arg0, object arg1, object arg2);
        void InfoFormat(string format, params object[] args);
        void Warn(string message);
        void WarnFormat(string format, object arg);
        void WarnFormat(string format, object arg0, object arg1);
        void WarnFormat(string format, object arg0, object arg1, object arg2);
        void WarnFormat(string format, params object[] args);
        void Error(string message);
        void Error(string message, Exception exception);
        void ErrorFormat(string format, object arg);
        void ErrorFormat(string format, object arg0, object arg1);
        void ErrorFormat(string format, object arg0, object arg1, object arg2);
        void ErrorFormat(string format, params object[] args);
    }

    /// <summary>The host's services as a plug-in sees them; the host fills them in before creating the plug-in.</summary>
    public static class PluginContext
    {
        private static Action<string> _shutdown;

        public static IOperationService Operations { get; private set; }
        public static ILog Log { get; private set; }
        public static INotificationService Notifications { get; private set; }

        /// <summary>Asks the host to unload the plug-in, giving the reason.</summary>
        public static void Shutdown(string reason)
        {
            if (_shutdown == null)
            {
                throw new InvalidOperationException("No host is attached to the plug-in context.");
            }

            _shutdown(reason);
        }

        internal static void Attach(IOperationService operations, ILog log, INotificationService notifications, Action<string> shutdown)
        {
            Operations = operations;
            Log = log;
            Notifications = notifications;
            _shutdown = shutdown;
        }
    }
}
