/*
 * Starts the loyalty plugin. The constructor initializes the service factory and pulls a payment
 * processor and an external-operations processor from it. It registers the processors with the
 * kiosk component and the front API, and gathers those registrations, the button handler and the
 * order tracker into one CompositeDisposable kept in a static field, so a single Dispose releases
 * all of them. It then posts a start notification and checks the payment type and the API
 * settings.
 */
using JetBrains.Annotations;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Common;
using System.Reactive.Disposables;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Get.Component.KioskExternalOperations.Handlers;
using Get.Component.KioskExternalOperations.Models.Loyalty;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Properties;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL
{
    /// <summary>
    /// Реализация плагина программы лояльности
    /// </summary>
    // ReSharper disable once UnusedType.Global
    // ReSharper disable once UnusedMember.Global
    // ReSharper disable once ClassNeverInstantiated.Global
    [UsedImplicitly]
    [PluginLicenseModuleId(21016318)]
    internal class MelsavelLoyaltyPlugin : IFrontPlugin
    {
        #region Private fields

        /// <summary>
        /// Подписки
        /// </summary>
        private static CompositeDisposable _subs;

        #endregion

        #region Constructor
        /// <summary>
        /// Конструктор
        /// </summary>
        public MelsavelLoyaltyPlugin()
        {
            // This must run first, because every GetService call below depends on the factory
            // being initialized.
            ServiceFactory.Initialize();

            // Every registration and helper object is collected here, so that disposing this one
            // object undoes all of them together.
            var compositeDisposable = new CompositeDisposable();

            var loyaltyPaymentSystem = ServiceFactory.GetService<IPaymentProcessor>();
            var loyaltyProcessor = ServiceFactory.GetService<ILoyaltyExternalOperationsProcessor>();

            // The kiosk component gets an adapter around the resolved processor under the service
            // name from CoreData, and the returned handle is kept for disposal.
            compositeDisposable.Add(BrirariaRecipient.RegisterBrirariaLoyaltyComponent(CoreData.BrirariaServiceName,
                new LoyaltyExternalOperations(loyaltyProcessor)));
            compositeDisposable.Add(PluginContext.Operations.RegisterPaymentSystem(loyaltyPaymentSystem, false));

            // ButtonOperations and OrderTracker are disposables, so adding them here ties their
            // lifetime to the plugin's Dispose.
            compositeDisposable.Add(new ButtonOperations());
            compositeDisposable.Add(new OrderTracker());

            _subs = compositeDisposable;

            PluginContext.Operations.AddNotificationMessage(
                string.Format(Resources.PluginStarted, CoreData.LoyaltyServiceName),
                        nameof(MelsavelLoyaltyPlugin));

            // The settings checks run only after registration and the start notification.
            var settingsHelper = ServiceFactory.GetService<ISettingsHelper>();
            settingsHelper.CheckPaymentType();
            settingsHelper.CheckApiSettings();
        }

        /// <summary>
        /// Отписка от событий
        /// </summary>
        public void Dispose()
        {
            // _subs is still null if construction failed before the assignment, and the
            // null-conditional then skips disposal.
            _subs?.Dispose();
        }
        #endregion
    }
}
