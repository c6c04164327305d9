/*
 * Watches order changes and, for orders that have stored custom data but were not paid with the
 * plugin's own payment type, sends closed orders to the MELSAVEL web service and refunds deleted
 * ones. The stored custom data is shared with PaymentProcessor: its SentTransaction field marks an
 * order as already sent, so neither path sends it twice. A closed order whose send fails keeps a
 * null SentTransaction and is retried on its next change notification. The subscription is made in
 * the constructor and ended by Dispose.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Extensions;
using Resto.Front.Api;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Core
{
    internal class OrderTracker : IDisposable
    {
        private readonly IWebClientService _webClientService;
        private readonly ITransactionHelper _transactionHelper;
        private readonly ICustomDataService _customDataService;
        private readonly IClientSearchHelper _clientSearchHelper;
        private readonly IPaymentProcessorHelper _paymentProcessorHelper;

        private static CompositeDisposable _subs;

        public OrderTracker()
        {
            _customDataService = ServiceFactory.GetService<ICustomDataService>();
            _transactionHelper = ServiceFactory.GetService<ITransactionHelper>();
            _webClientService = ServiceFactory.GetService<IWebClientService>();
            _paymentProcessorHelper = ServiceFactory.GetService<IPaymentProcessorHelper>();
            _clientSearchHelper = ServiceFactory.GetService<IClientSearchHelper>();

            _subs = new CompositeDisposable
            {
                PluginContext.Notifications.OrderChanged.Subscribe(OrderChanged),
            };
        }

        internal void OrderChanged(EntityChangedEventArgs<IOrder> args)
        {
            try
            {
                var order = args.Entity;

                if (order is null)
                    return;

                // Orders paid with the plugin's payment type are handled by PaySilently instead.
                // If PaymentType resolves to null, each Id is compared with null, nothing matches,
                // and the order is handled here.
                if (order.Payments.Any(p => p.Type.Id.Equals(PaymentProcessor.PaymentType?.Id)))
                    return;

                if (!_customDataService.TryGet(order.Id, out var customData))
                    return;

                switch (order.Status)
                {
                    case OrderStatus.Closed:
                        if (customData.SentTransaction is null)
                        {
                            PluginContext.Log.Info(nameof(OrderChanged), "Trying send transaction to MELSAVEL.");

                            customData.OrderData = _clientSearchHelper.CreateOrderData(order);

                            // Order data is saved before the send, so it persists even if the send
                            // throws.
                            _customDataService.AddOrUpdate(customData);

                            // A null result is turned into an exception; the catch below reports
                            // it and SentTransaction stays null, allowing a retry.
                            var closedWithBonusOrderState = _webClientService
                                                                .SendClosedWithBonusOrderData(order, order.Cashier)
                                                            ?? throw new NullReferenceException($"Failed confirm purchase and write off bonuses to MELSAVEL for order №{order.Number}.");

                            customData.SentTransaction = closedWithBonusOrderState;

                            // Recording the returned state stops later Closed notifications and
                            // PaySilently from sending this order again.
                            _customDataService.AddOrUpdate(customData);
                        }
                        break;
                    case OrderStatus.Deleted:
                        // Refund runs before Remove, so if Refund throws, the stored data is kept.
                        _paymentProcessorHelper.Refund(order);
                        _customDataService.Remove(order.Id);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are caught here and not rethrown, which keeps the OrderChanged
                // subscription alive for later notifications.
                PluginContext.Operations.AddErrorMessage($"Error confirm order №{args.Entity.Number} in SailPlay.", nameof(MelsavelLoyaltyPlugin));
                PluginContext.Log.Error(ex);
            }
        }

        public void Dispose()
        {
            _subs?.Dispose();
        }
    }
}
