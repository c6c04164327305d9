namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Get.Plugin.Loyalty.Briraria.MELSAVEL.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неплюсуется;
        ///но не списывается к-во баллов по скидке: {0}; к-во доступных: {1}.
        /// </summary>
        internal static string BonusesForWriteOffInExternalDataIsZero {
            get {
                return ResourceManager.GetString("BonusesForWriteOffInExternalDataIsZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Код введен неверно или уже использован.
        /// </summary>
        internal static string CodeEnteredIncorrectlyOrAlreadyUsed {
            get {
                return ResourceManager.GetString("CodeEnteredIncorrectlyOrAlreadyUsed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при открытии/редактировании настроек.
        /// </summary>
        internal static string ErrorOpenOrEditPluginSettings {
            get {
                return ResourceManager.GetString("ErrorOpenOrEditPluginSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке обновления настроек.
        /// </summary>
        internal static string ErrorCheckingUpdatedSettings {
            get {
                return ResourceManager.GetString("ErrorCheckingUpdatedSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидалось списание баллов на
        ///сумму {0}, при этом на типе оплаты указана сумма {1}. .
        /// </summary>
        internal static string ExpectedAmountToBePaidDoesNotMatchForPaymentType {
            get {
                return ResourceManager.GetString("ExpectedAmountToBePaidDoesNotMatchForPaymentType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось получить данные об организации.
        /// </summary>
        internal static string FailedToRetrieveOrganizationData {
            get {
                return ResourceManager.GetString("FailedToRetrieveOrganizationData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Указан неверный URL, установлен URL по-умолчанию.
        /// </summary>
        internal static string IncorrectBaseUrlSetDefault {
            get {
                return ResourceManager.GetString("IncorrectBaseUrlSetDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректно заполнен ID-организациию. Ошибка: {0}.
        /// </summary>
        internal static string IncorrectOrgIdInConfig {
            get {
                return ResourceManager.GetString("IncorrectOrgIdInConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректный PIN.
        /// </summary>
        internal static string IncorrectPin {
            get {
                return ResourceManager.GetString("IncorrectPin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Указан неверный формат пина, установлен пин из конфига.
        /// </summary>
        internal static string IncorrectPinFormatSetDefault {
            get {
                return ResourceManager.GetString("IncorrectPinFormatSetDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректно заполнен токен. Ошибка: {0}.
        /// </summary>
        internal static string IncorrectTokenInConfig {
            get {
                return ResourceManager.GetString("IncorrectTokenInConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Эвотор: Используемая программа лояльности УДС, заказ не закрыт с применением УДС: заказ не содержит дополнительной информации. Smartec: текущий заказ не содержит дополнительной информации УДС, установите необходимые значения в свойствах заказа..
        /// </summary>
        internal static string OrderNotContainsExternalData {
            get {
                return ResourceManager.GetString("OrderNotContainsExternalData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректно заполнены настройки типа оплаты.
        /// </summary>
        internal static string PaymentTypeIncorrectlSettings {
            get {
                return ResourceManager.GetString("PaymentTypeIncorrectlSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось найти тип оплаты по ключу.
        /// </summary>
        internal static string PaymentTypeNotFoundByKey {
            get {
                return ResourceManager.GetString("PaymentTypeNotFoundByKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в выборе типа оплаты, активных типов оплат по текущему ключу найдено несколько..
        /// </summary>
        internal static string PaymentTypesTooMany {
            get {
                return ResourceManager.GetString("PaymentTypesTooMany", resourceCulture);
            }
        }
        
        internal static string PluginSettings {
            get {
                return ResourceManager.GetString("PluginSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки обновлены..
        /// </summary>
        internal static string PluginSettingsUpdatedSuccess {
            get {
                return ResourceManager.GetString("PluginSettingsUpdatedSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка обновления настроек.
        /// </summary>
        internal static string PluginSettingsUpdatingError {
            get {
                return ResourceManager.GetString("PluginSettingsUpdatingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Плагин запущен.
        /// </summary>
        internal static string PluginStarted {
            get {
                return ResourceManager.GetString("PluginStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось оформить возврат по транзакции в УДС Бизнес.
        /// </summary>
        internal static string RefundFailedRefundFromMelsavelBusiness {
            get {
                return ResourceManager.GetString("RefundFailedRefundFromMelsavelBusiness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось оформить возврат по транзакции в УДС Бизнес по заказу №{0}..
        /// </summary>
        internal static string RefundUnableForOrder {
            get {
                return ResourceManager.GetString("RefundUnableForOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отправка данных о заказе без участия покупателя не выполнена - покупатель не указан в программе лояльности УДС. Продолжить выполнение?.
        /// </summary>
        internal static string SaveWithoutPaymentForAuthInMelsavel {
            get {
                return ResourceManager.GetString("SaveWithoutPaymentForAuthInMelsavel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Игнорируемые группы товаров указаны неверно, используются группы по-умолчанию.
        /// </summary>
        internal static string SkipProductsGroupIdIncorrect {
            get {
                return ResourceManager.GetString("SkipProductsGroupIdIncorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найдена мобильная группа товаров.
        /// </summary>
        internal static string SkipProductsGroupIdNotFound {
            get {
                return ResourceManager.GetString("SkipProductsGroupIdNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Плагин поддерживает только тихие платежи (платежи с IsProcessedExternally. Исправьте тип оплаты.
        /// </summary>
        internal static string SupportOnlySilentPayment {
            get {
                return ResourceManager.GetString("SupportOnlySilentPayment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки.
        /// </summary>
        internal static string SettingsButtonName {
            get {
                return ResourceManager.GetString("SettingsButtonName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось списать баллы по заказу № {0}.
        /// </summary>
        internal static string WriteOffFailedForOrder {
            get {
                return ResourceManager.GetString("WriteOffFailedForOrder", resourceCulture);
            }
        }
    }
}
