using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using System;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Exceptions;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Properties;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Helpers
{
    /// <summary>
    /// Хелпер для проведения платежей в УДС
    /// Refunds a previously sent loyalty transaction for an order.
    /// </summary>
    internal class PaymentProcessorHelper : IPaymentProcessorHelper
    {
        private readonly ILogService _log;

        private readonly ICustomDataService _customDataService;

        private readonly IWebClientService _webClientService;

        public PaymentProcessorHelper(
            ILogService log,
            IWebClientService webClientService,
            ICustomDataService customDataService)
        {
            _log = log;

            _webClientService = webClientService;
            _customDataService = customDataService;
        }

        /// <summary>
        /// Совершает возврат транзакции, если она была до этого совершена.
        /// </summary>
        /// <param name="order">Заказ</param>
        public void Refund(IOrder order)
        {
            try
            {
                // Если все чековые закрыты - не выполнять возврат
                if (PluginContext.Operations.IsAllCafeSessionsClosed())
                {
                    return;
                }

                // Orders with no stored custom data, or whose transaction was never sent, have
                // nothing to refund.
                if (!_customDataService.TryGet(order.Id, out var customData) || customData.SentTransaction == null)
                {
                    return;
                }

                _log.Info($@"Refunding transaction for order #{order.Number}...");

                _webClientService.RefundTransaction(customData.SentTransaction);

                _log.Info($@"Transaction refunded.");
            }
            catch (System.Net.WebException ex)
            {
                ExceptionHandler.Handle(nameof(PaymentProcessorHelper), ex, Resources.RefundFailedRefundFromMelsavelBusiness);
                throw;
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(nameof(PaymentProcessorHelper), e, string.Format(Resources.RefundUnableForOrder, order.Number));
                throw;
            }
        }
    }
}
