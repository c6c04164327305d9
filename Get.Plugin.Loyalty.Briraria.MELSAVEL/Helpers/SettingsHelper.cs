using System;
using System.Collections.Generic;
using System.Linq;
using Get.Component.PluginConfigManager;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Exceptions;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Properties;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Services;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Helpers
{
    /// <summary>
    /// Reads the plug-in's settings from ConfigService and checks them. IWebClientService and
    /// IIikoHelper are resolved when used, since WebClientService resolves this helper in its
    /// constructor.
    /// </summary>
    internal class SettingsHelper : ISettingsHelper
    {
        /// <summary>
        /// Варианты да/нет; "нет" последний
        /// </summary>
        public static readonly List<ConfigOption> DefaultBooleanChooser = new List<ConfigOption>
        {
            new ConfigOption("Yes", bool.TrueString),
            new ConfigOption("No", bool.FalseString)
        };

        private readonly ConfigService _configService;

        public SettingsHelper(IConfigService configService)
        {
            _configService = (ConfigService)configService;
        }

        public bool FullLog => DefaultBooleanChooser.First().Equals(_configService.FullLog.Value);

        public string OrgId => _configService.Username.Value;

        public string Token => _configService.Password.Value;

        /// <summary>
        /// The configured URL, or the default while it is not an absolute http(s) URL, so the web
        /// client can always be built; CheckApiSettings reports and replaces an invalid one.
        /// </summary>
        public string BaseUrl => IsHttpUrl(_configService.BaseUrl.Value) ? _configService.BaseUrl.Value : CoreData.DefaultBaseUrl;

        public List<Guid> SkipProductsGroups =>
            _configService.SkipProductsGroups.Value
                .Select(option => Guid.TryParse(option.Value, out var id) ? id : Guid.Empty)
                .Where(id => id != Guid.Empty)
                .ToList();

        public bool TryGetCredentials(out ICredentials credentials)
        {
            try
            {
                credentials = PluginContext.Operations.AuthenticateByPin(_configService.Pin.Value);
                return true;
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error($"[{nameof(SettingsHelper)}] - Unable to authenticate with the configured PIN.", ex);
                credentials = null;
                return false;
            }
        }

        public void CheckPaymentType()
        {
            // PaymentType shows what is wrong itself; the active types are logged to help fix it.
            if (PaymentProcessor.PaymentType == null)
                ServiceFactory.GetService<IIikoHelper>().LogPaymentTypes();
        }

        public void CheckApiSettings()
        {
            if (!IsHttpUrl(_configService.BaseUrl.Value))
            {
                PluginContext.Operations.AddErrorMessage(Resources.IncorrectBaseUrlSetDefault, CoreData.InstanceFullName);

                // Saving raises ConfigurationChanged, which checks the API again with the default.
                _configService.BaseUrl.Value = CoreData.DefaultBaseUrl;
                _configService.ConfigManager.Save();
                return;
            }

            if (string.IsNullOrWhiteSpace(OrgId))
            {
                PluginContext.Operations.AddErrorMessage(
                    string.Format(Resources.IncorrectOrgIdInConfig, $"'{CoreData.UsernameParamName}' is empty"), CoreData.InstanceFullName);
                return;
            }

            if (string.IsNullOrWhiteSpace(Token))
            {
                PluginContext.Operations.AddErrorMessage(
                    string.Format(Resources.IncorrectTokenInConfig, $"'{CoreData.PasswordParamName}' is empty"), CoreData.InstanceFullName);
                return;
            }

            try
            {
                var webClientService = ServiceFactory.GetService<IWebClientService>();
                webClientService.SetMelsavelBase();
                webClientService.GetCompanySettings();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(nameof(SettingsHelper), ex, Resources.FailedToRetrieveOrganizationData);
            }
        }

        private static bool IsHttpUrl(string url) =>
            Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
}
