/*
 * Builds a dependency-injection container of plugin services and exposes it through a static
 * lookup. Initialize registers every service as a singleton and stores the built provider, and
 * GetService resolves from it, so Initialize must run before any lookup. Each singleton is created
 * on its first request and then shared by all later callers.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Services;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Helpers;
using Resto.Front.Api;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Component.KioskExternalOperations.Models.Loyalty;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Core
{
    public static class ServiceFactory
    {
        private static IServiceProvider _serviceProvider;

        public static void Initialize()
        {
            var serviceCollection = new ServiceCollection();

            // The factory lambda runs on first resolution, not at registration, so
            // PluginContext.Log is read only when ILogService is first requested.
            serviceCollection.AddSingleton<ILogService>(_ => new LogService(PluginContext.Log));
            serviceCollection.AddSingleton<IConfigService, ConfigService>();
            serviceCollection.AddSingleton<ILoyaltyExternalOperationsProcessor, ExternalOperationProcessor>();
            serviceCollection.AddSingleton<IWebClientService, WebClientService>();
            serviceCollection.AddSingleton<IBonusSystemService, BonusSystemService>();
            serviceCollection.AddSingleton<IClientSearchHelper, ClientSearchHelper>();
            serviceCollection.AddSingleton<IIgnorableProductGroupHelper, IgnorableProductGroupHelper>();
            serviceCollection.AddSingleton<IIikoHelper, IikoHelper>();
            serviceCollection.AddSingleton<ITransactionHelper, TransactionHelper>();
            serviceCollection.AddSingleton<IMathHelper, MathHelper>();
            serviceCollection.AddSingleton<IProductsHelper, ProductsHelper>();
            serviceCollection.AddSingleton<ISettingsHelper, SettingsHelper>();
            serviceCollection.AddSingleton<IPaymentProcessorHelper, PaymentProcessorHelper>();
            serviceCollection.AddSingleton<ICustomDataService, CustomDataService>();
            serviceCollection.AddSingleton<IPaymentProcessor, PaymentProcessor>();

            // Calling Initialize again replaces the provider, so later lookups get fresh
            // singletons while objects already handed out keep the old ones.
            _serviceProvider = serviceCollection.BuildServiceProvider();
        }

        public static T GetService<T>()
        {
            if (_serviceProvider != null)
            {
                // For a type that was never registered this returns default, such as null, instead
                // of throwing.
                return _serviceProvider.GetService<T>();
            }

            // Reached only when Initialize has not yet run.
            throw new InvalidOperationException("DI container has not been initialized. Call ServiceFactory.Initialize before using it.");
        }
    }
}
