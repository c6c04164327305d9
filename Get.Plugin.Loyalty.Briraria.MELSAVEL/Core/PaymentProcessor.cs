/*
 * Acts as the payment processor for a bonus write-off payment type and supports only the silent
 * payment and return calls; the interactive calls either throw or do nothing. PaymentType looks up
 * the plugin's payment type by key each time it is read and returns it only when exactly one
 * enabled, non-hidden type exists. PaySilently reads the order's stored custom data, checks the
 * amount to write off against the payment item, and sends the closed order to the web service
 * once, storing the result in SentTransaction, the same field OrderTracker checks.
 * ReturnPaymentSilently refunds through the helper and then drops the stored data. Every failure
 * in these two methods is rethrown as a PaymentActionFailedException, which refuses the operation.
 */
using System;
using System.Linq;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Extensions;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Properties;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.UI;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Core
{
	internal class PaymentProcessor : IPaymentProcessor
	{
		private readonly IPaymentProcessorHelper _paymentProcessorHelper;
		private readonly ICustomDataService _customDataService;

		public PaymentProcessor(IPaymentProcessorHelper paymentProcessorHelper, ICustomDataService customDataService)
		{
			_paymentProcessorHelper = paymentProcessorHelper;
			_customDataService = customDataService;
		}

		public string PaymentSystemKey => CoreData.PaymentSystemKey;

		public string PaymentSystemName => CoreData.PaymentSystemName;
        
		/// <summary>
		/// Each read queries the active payment types again, and each failing read adds a new error
		/// message and log entry. OrderTracker reads it for every payment it checks.
		/// </summary>
		public static IPaymentType PaymentType
		{
			get
			{
				// A null result from GetActivePaymentTypes becomes an empty list. Only enabled
				// types count, so one enabled and one disabled type pass this check.
				var paymentTypes = PluginContext.Operations.GetActivePaymentTypes(CoreData.PaymentSystemKey)?.Where(p => p.IsEnabled)?.ToList() ?? new();

				if (paymentTypes.Count == 0)
				{
					PluginContext.Operations.AddErrorMessage(string.Format(Resources.PaymentTypeNotFoundByKey, CoreData.PaymentSystemName),
						CoreData.InstanceFullName);

					PluginContext.Log.Error("Payment type missing. Create a payment type and try it out.");

					return null;
				}

				// For example, two enabled types under the same key give null here instead of
				// picking one.
				if (paymentTypes.Count > 1)
				{
					PluginContext.Operations.AddErrorMessage(Resources.PaymentTypesTooMany,
						CoreData.InstanceFullName);

					PluginContext.Log.Error("More than one payment type found. Remove unnecessary payment types and try again.");

					return null;
				}

				var paymentType = paymentTypes.First();

				if (paymentType.IsHidden)
				{
					PluginContext.Operations.AddErrorMessage(Resources.PaymentTypeIncorrectlSettings,
						CoreData.InstanceFullName);

					PluginContext.Log.Error("Payment type is configured incorrectly. Set up the correct payment type and try again.");

					return null;
				}

				return paymentType;
            }
		}
		
		/// <summary>
		/// Only checks that the order exists; the amount and the stored-data checks are left to
		/// PaySilently.
		/// </summary>
		public bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context)
        {
            if (orderId is null)
            {
                PluginContext.Log.Warn("[CanPaySilently] OrderId is null. Returned false.");
                return false;
            }

            var order = PluginContext.Operations.TryGetOrderById(orderId.Value);

            if (order is null)
            {
                PluginContext.Log.Warn("[CanPaySilently] Order is null. Returned false.");
                return false;
            }

            return true;
        }

		/// <summary>
		/// Провести списание бонусов
		/// </summary>
		/// <param name="sum">Сумма списания</param>
		/// <param name="order">Заказ</param>
		/// <param name="paymentItem">Платеж</param>
		/// <param name="transactionId">Интегратор, каждый раз новый</param>
		/// <param name="pointOfSale">Терминал</param>
		/// <param name="cashier">Кассир</param>
		/// <param name="printer">Устройство печати</param>
		/// <param name="context">Контекст выполнения</param>
		public void PaySilently(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale,
            IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
		{
			// The catch below also wraps this method's own PaymentActionFailedExceptions. It keeps
			// their message and logs the order before rethrowing.
			try
			{
				if (!_customDataService.TryGet(order.Id, out var customData))
					throw new PaymentActionFailedException(Resources.OrderNotContainsExternalData, false);

				// A zero amount means no bonuses were set aside for this order, so the payment is
				// refused.
				if (customData.WriteOffBonuses == decimal.Zero)
					throw new PaymentActionFailedException(Resources.BonusesForWriteOffInExternalDataIsZero, false);

				// For example, stored bonuses of 150 against a payment item of 120 refuse the
				// payment, and the message shows both values.
				if (customData.WriteOffBonuses != paymentItem.Sum)
					throw new PaymentActionFailedException(
						string.Format(Resources.ExpectedAmountToBePaidDoesNotMatchForPaymentType, customData.WriteOffBonuses, paymentItem.Sum),
						false);

				// If the data was already sent, the method returns without error and the payment
				// goes through without a second request.
				if (customData.SentTransaction != null)
				{
					PluginContext.Log.Warn($"Bonus write-off request has already been sent. Request will not be sent again for order #{order.Number}({order.Id}).");

					return;
				}

				PluginContext.Log.Info(nameof(PaySilently), "Trying send transaction to MELSAVEL.");

				// The web client is fetched from ServiceFactory on each call. A null result
				// refuses the payment.
				var closedWithBonusOrderState = ServiceFactory
													.GetService<IWebClientService>()
													.SendClosedWithBonusOrderData(order, cashier)
												?? throw new PaymentActionFailedException(Resources.WriteOffFailedForOrder, false);

				// Saving SentTransaction marks the order as sent for both this method and
				// OrderTracker.
				customData.SentTransaction = closedWithBonusOrderState;

				_customDataService.AddOrUpdate(customData);
			}
			catch (Exception ex)
			{
				PluginContext.Log.Error($"Error PaySilently for order #{order.Number} ({order.Id}):\n{ex}");

				throw new PaymentActionFailedException(ex.Message, false);
			}
		}

		/// <summary>
		/// Вернуть списание
		/// </summary>
		public void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId,
			IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
		{
			try
			{
                // A missing or empty id, or an order that can't be found, returns without a
                // refund, and the return is not refused.
                if (!orderId.HasValue || orderId == Guid.Empty)
                    return;

				var order = PluginContext.Operations.TryGetOrderById(orderId.Value);

                if (order is null)
                    return;

                // Terminals other than the one that last changed the order return without
                // refunding. The refund is made only on that one terminal.
                if (order.LastChangedTerminalId != PluginContext.Operations.GetHostTerminal().Id)
                    return;

				// Refund runs before the stored data is removed; if Refund throws, the data stays
				// and the return is refused, so the written-off bonuses are not lost.
				_paymentProcessorHelper.Refund(order);
				_customDataService.Remove(order.Id);
			}
			catch (Exception ex)
			{
				PluginContext.Log.Error(ex);
				// Rethrowing refuses the return, and the stored data stays in place.
				throw new PaymentActionFailedException(ex.Message, false);
			}
		}

		#region Unhandled

		/// <summary>
		/// The interactive entry points in this region throw, so the UI-based payment flow is
		/// refused.
		/// </summary>
		public void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager,
			IPaymentDataContext context)
		{
			throw new PaymentActionFailedException(Resources.SupportOnlySilentPayment, false);
		}

		public void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
			IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
		{
			throw new PaymentActionFailedException(Resources.SupportOnlySilentPayment, false);
		}

		/// <summary>
		/// Returns without doing anything, so an emergency silent cancel makes no refund and leaves
		/// the stored data.
		/// </summary>
		public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId,
			IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
        {
        }
        
		/// <summary>
		/// Adding the payment needs no action; the checks run later in PaySilently.
		/// </summary>
		public void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager,
			IPaymentDataContext context)
		{
		}

		/// <summary>
		/// The interactive return does nothing and makes no refund.
		/// </summary>
		public void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
			IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
		{
		}

		/// <summary>
		/// Throwing here refuses deletion of this payment item from the order.
		/// </summary>
		public void OnPaymentDeleting(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
		{
			throw new PaymentActionFailedException(Resources.SupportOnlySilentPayment, false);
		}

		/// <summary>
		/// Throws instead of returning a value, so preliminary editing of the payment is refused.
		/// </summary>
		public bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
		{
			throw new PaymentActionFailedException(Resources.SupportOnlySilentPayment, false);
		}

		public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
			IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
		{
			throw new PaymentActionFailedException(Resources.SupportOnlySilentPayment, false);
		}

		public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale,
			IUser cashier, IReceiptPrinter printer, IViewManager viewManager)
		{
			throw new PaymentActionFailedException(Resources.SupportOnlySilentPayment, false);
		}

		#endregion
	}
}
