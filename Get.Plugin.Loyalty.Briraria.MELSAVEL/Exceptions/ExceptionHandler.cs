/*
 * Reports a caught exception with one message in two places: the host log, tagged with its source,
 * and the cashier's error messages, under InstanceFullName.
 */
using System;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Extensions;
using Resto.Front.Api;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Exceptions
{
    /// <summary>
    /// Пишет исключение в лог и показывает сообщение кассиру
    /// </summary>
    public static class ExceptionHandler
    {
        public static void Handle(string source, Exception exception, string message)
        {
            // The log entry reads "[source] - message" and carries the exception for its details.
            PluginContext.Log.Error(exception, source, message);
            PluginContext.Operations.AddErrorMessage(message, CoreData.InstanceFullName);
        }
    }
}
