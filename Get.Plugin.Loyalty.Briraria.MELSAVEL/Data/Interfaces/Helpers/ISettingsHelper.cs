/*
 * In SettingsHelper, every property is recomputed from ConfigService on each read, so saved
 * changes show up at once.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Security;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers
{
    /// <summary>
    /// Настройки плагина, прочитанные из конфигурации, и их проверки
    /// </summary>
    public interface ISettingsHelper
    {
        bool FullLog { get; }

        string OrgId { get; }

        string Token { get; }

        string BaseUrl { get; }

        List<Guid> SkipProductsGroups { get; }

        /// <summary>
        /// SettingsHelper logs the failure and returns false with null credentials when
        /// AuthenticateByPin with the configured Pin throws.
        /// </summary>
        bool TryGetCredentials(out ICredentials credentials);

        void CheckPaymentType();

        void CheckApiSettings();
    }
}
