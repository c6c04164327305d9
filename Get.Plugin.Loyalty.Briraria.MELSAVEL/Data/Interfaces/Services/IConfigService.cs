/*
 * Two handlers shaped for an EventHandler of ConfigurationSavedEventArgs and an EventHandler of a
 * (LogLevel, message, exception) tuple.
 */
using System;
using Get.Component.PluginConfigManager;
using Get.Component.PluginConfigManager.Events;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services
{
    public interface IConfigService
    {
        void OnConfigurationChanged(object sender, ConfigurationSavedEventArgs e);

        void OnLogMessagePrint(object sender, (LogLevel logLevel, string message, Exception exception) e);
    }
}
