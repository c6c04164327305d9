/*
 * Keeps the plug-in's fixed names, keys and default values as constants, plus a configuration
 * folder computed once from the plug-in assembly's location.
 */
using System.IO;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Core
{
    /// <summary>
    /// Постоянные плагина: имена сервисов, ключ платёжной системы, имена и значения параметров конфигурации
    /// </summary>
    public static class CoreData
    {
        public const string BrirariaServiceName = "Briraria.Loyalty.MELSAVEL";

        public const string LoyaltyServiceName = "MELSAVEL";

        public const string PaymentSystemKey = "MELSAVEL_BONUS";

        public const string PaymentSystemName = "MELSAVEL bonuses";

        /// <summary>
        /// The source name given with each error message that ButtonOperations, ExceptionHandler
        /// and SettingsHelper add for the cashier.
        /// </summary>
        public const string InstanceFullName = "Get.Plugin.Loyalty.Briraria.MELSAVEL";

        public const string CustomDataKey = "MELSAVEL_ORDER_DATA";

        public const string PinParamName = "Pin";

        public const string DefaultPin = "1234";

        public const string FullLogParamName = "FullLog";

        public const string BaseUrlParamName = "BaseUrl";

        /// <summary>
        /// SettingsHelper falls back to this value, and saves it, when BaseUrl is not an absolute
        /// http or https URL.
        /// </summary>
        public const string DefaultBaseUrl = "http://localhost:5080/";

        public const string SkipProductsGroupsParamName = "SkipProductsGroups";

        /// <summary>
        /// SettingsHelper quotes Username and Password in its messages about an empty OrgId or
        /// Token.
        /// </summary>
        public const string UsernameParamName = "Username";

        public const string PasswordParamName = "Password";

        /// <summary>
        /// Папка конфигурации рядом со сборкой плагина
        /// </summary>
        public static readonly string ConfigPath =
            Path.Combine(Path.GetDirectoryName(typeof(CoreData).Assembly.Location) ?? string.Empty, "config");
    }
}
