/*
 * Defines the plugin's six configuration parameters (pin, full logging, base URL, username,
 * password and skipped product groups) and hands them to a ConfigManager. It subscribes to the
 * manager's log and change events. On a save, the change handler logs each modified parameter. If
 * the pin changed, it checks that credentials can be read. If any of the URL, username or password
 * changed, it reruns the API settings check once. It then shows either a success notification or
 * an error message. Log events from the manager go to the plugin log: Info level as info, every
 * other level as an error.
 */
using Get.Component.PluginConfigManager;
using Get.Component.PluginConfigManager.Events;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Extensions;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Properties;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Services
{
    /// <summary>
    /// Сервис конфигурации
    /// </summary>
    internal class ConfigService : IConfigService
    {
        /// <summary>
        /// Логгер
        /// </summary>
        private readonly ILogService _log;

        /// <summary>
        /// Параметры конфигурации
        /// </summary>
        internal List<IBaseParameter> BaseParameters;

        /// <summary>
        /// Конфиг
        /// </summary>
        internal ConfigManager ConfigManager;

        /// <summary>
        /// Пин-код
        /// </summary>
        internal readonly ConfigParameter<string> Pin =
            new ConfigParameter<string>(
                CoreData.PinParamName,
                CoreData.DefaultPin,
                false,
                false);

        /// <summary>
        /// Логирование плагина
        /// </summary>
        internal readonly ConfigParameter<ConfigOption> FullLog =
            new ConfigParameter<ConfigOption>(
                CoreData.FullLogParamName,
                SettingsHelper.DefaultBooleanChooser.Last(),
                SettingsHelper.DefaultBooleanChooser);

        /// <summary>
        /// Адрес JSON API
        /// </summary>
        internal readonly ConfigParameter<string> BaseUrl =
            new ConfigParameter<string>(
                CoreData.BaseUrlParamName,
                CoreData.DefaultBaseUrl,
                false,
                false);

        /// <summary>
        /// Группы блюд, исключаемые из оплаты бонусами
        /// </summary>
        internal readonly ConfigParameter<List<ConfigOption>> SkipProductsGroups =
            new ConfigParameter<List<ConfigOption>>(
                CoreData.SkipProductsGroupsParamName,
                new List<ConfigOption>(),
                new List<ConfigOption>());

        /// <summary>
        /// Адрес организации (Логин)
        /// </summary>
        internal readonly ConfigParameter<string> Username =
            new ConfigParameter<string>(
                CoreData.UsernameParamName,
                string.Empty,
                false,
                false);

        /// <summary>
        /// API ключ (Пароль)
        /// </summary>
        internal readonly ConfigParameter<string> Password =
            new ConfigParameter<string>(
                CoreData.PasswordParamName,
                string.Empty,
                false,
                false);

        /// <summary>
        /// Конструктор
        /// </summary>
        public ConfigService(ILogService logService)
        {
            _log = logService;

            // Only parameters in this list are given to ConfigManager, so a new parameter field
            // has to be added here as well.
            BaseParameters = new List<IBaseParameter>
            {
                Pin,
                FullLog,
                BaseUrl,
                Username,
                Password,
                SkipProductsGroups
            };

            // The manager receives the config path, the service name and the full parameter list
            // in one call.
            ConfigManager = new ConfigManager(CoreData.ConfigPath, CoreData.LoyaltyServiceName, BaseParameters);

            // The handlers are attached after the manager is built, so both log output and saved
            // changes are routed through this class.
            ConfigManager.LogMessage += OnLogMessagePrint;
            ConfigManager.ConfigurationChanged += OnConfigurationChanged;
        }

        /// <summary>
        /// Вызывается при изменении конфига, за отделелным исключением для настроек оплаты бонусами
        /// </summary>
        public void OnConfigurationChanged(object sender, ConfigurationSavedEventArgs e)
        {
            // Any exception in the handler is shown to the user as an error message and then
            // rethrown to whoever raised the event.
            try
            {
                e.ModifiedParameters.ForEach(item =>
                {
                    _log.Warn($"[{nameof(ConfigService)}] - Update parameter {item}");
                });

                // The settings helper is resolved from the factory on each event rather than held
                // in a field.
                var settingsHelper = ServiceFactory.GetService<ISettingsHelper>();

                // This flag makes CheckApiSettings run at most once per save; for example, if both
                // the URL and the password change, only the first of them triggers the check.
                var apiSettingsChecked = false;
                // This flag does not stop the loop. It only suppresses the success notification,
                // and the remaining parameters are still checked.
                var shouldExit = false;
                foreach (var modifiedParameter in e.ModifiedParameters)
                {
                    // A changed pin with credentials that cannot be read suppresses the success
                    // notification.
                    if (modifiedParameter.Name.Equals(CoreData.PinParamName) && !settingsHelper.TryGetCredentials(out ICredentials _))
                    {
                        shouldExit = true;

                        _log.Error($"Incorrect authorization data after updating data in configuration settings.");
                    }

                    if (modifiedParameter.Name.Equals(CoreData.BaseUrlParamName) ||
                        modifiedParameter.Name.Equals(CoreData.UsernameParamName) ||
                        modifiedParameter.Name.Equals(CoreData.PasswordParamName))
                    {
                        if (apiSettingsChecked)
                            continue;

                        settingsHelper.CheckApiSettings();
                        apiSettingsChecked = true;
                    }
                }

                // The success message is shown once per save, after every parameter was checked.
                if (!shouldExit && e.ModifiedParameters.Any())
                    PluginContext.Operations.AddNotificationMessage(Resources.PluginSettingsUpdatedSuccess,
                        CoreData.InstanceFullName);
            }
            catch (Exception ex)
            {
                PluginContext.Operations.AddErrorMessage(
                    string.Format(Resources.PluginSettingsUpdatingError, ex.Message),
                    CoreData.InstanceFullName);

                // A bare throw rethrows the same exception with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Forwards ConfigManager log events. Info messages are prefixed with the class name, and
        /// every other level, including warnings, is written as an error together with the event's
        /// exception.
        /// </summary>
        public void OnLogMessagePrint(object sender, (LogLevel logLevel, string message, Exception exception) e)
        {
            if (e.logLevel == LogLevel.Info)
            {
                _log.Info($"[{nameof(ConfigService)}] - {e.message}");
            }
            else
            {
                _log.Error(e.exception, nameof(ConfigService), e.message);
            }
        }
    }
}
