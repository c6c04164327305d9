/*
 * Writes the product groups and the enabled payment types to the log as "name - id" lines. Also
 * keeps the bonus payment on an order in line with the points to write off. The payment type comes
 * from PaymentProcessor.PaymentType. GetPaymentItem finds the order's first payment of that type.
 * AddOrChangePaymentItem uses it to decide between adding a payment and changing its sum.
 * WasOrderClosedWithProperPaymentType uses it to check that such a payment exists when points were
 * due.
 */
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Extensions;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using System.Linq;
using System.Text;
using Resto.Front.Api;
using Resto.Front.Api.Extensions;
using Data.DTO.BonusSystemService;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Helpers
{
    /// <summary>
    /// Помощник для работы с Ikko.
    /// Writes the product group and payment type lists to the log, and manages the bonus
    /// payment item on an order.
    /// </summary>
    public class IikoHelper : IIikoHelper
    {
        private readonly ILogService _log;

        public IikoHelper()
        {
            _log = ServiceFactory.GetService<ILogService>();
        }

        /// <summary>
        /// Логирует ids групп.
        /// </summary>
        public void LogGroupsInfo()
        {
            // Takes every product group the API returns, at any level of nesting, not only root
            // groups.
            var groups = PluginContext.Operations.GetProductGroups().ToList();

            var allGroupsStringBuilder = new StringBuilder("\n");

            allGroupsStringBuilder.AppendLine("List of product group ids:");

            foreach (var group in groups)
            {
                allGroupsStringBuilder
                    .Append(group.Name)
                    .Append(" - ")
                    .Append(group.Id)
                    .AppendLine();
            }

            _log.Info(string.Empty, allGroupsStringBuilder.ToString());
        }

        /// <summary>
        /// Логирует ids всех доступных типовы оплаты
        /// </summary>
        public void LogPaymentTypes()
        {
            // Записать доступные типы оплат.
            var allPaymentTypes = PluginContext.Operations.GetPaymentTypes().Where(p => p.IsEnabled).ToList();

            var allPaymentTypesStringBuilder = new StringBuilder("\n");

            allPaymentTypesStringBuilder.AppendLine("List of active payment types:");

            foreach (var paymentType in allPaymentTypes)
            {
                allPaymentTypesStringBuilder
                    .Append(paymentType.Name)
                    .Append(" - ")
                    .Append(paymentType.Id)
                    .AppendLine();
            }

            _log.Info(string.Empty, allPaymentTypesStringBuilder.ToString());
        }

        /// <summary>
        /// Добавление/Изменение платежа
        /// </summary>
        /// <param name="order">Чек</param>
        /// <param name="operationService">Сервиз работы с типами оплаты</param>
        /// <param name="bonusData">The bonus data.</param>
        public void AddOrChangePaymentItem(IOrder order, IOperationService operationService, BonusData bonusData)
        {
            // Тип оплаты.
            var paymentType = PaymentProcessor.PaymentType;

            // Nothing is done without a configured payment type or bonus data. Zero or negative
            // PointsToWriteOff also leaves the order untouched, so an existing bonus payment is
            // not removed.
            if (paymentType == null || bonusData == null) return;

            if (bonusData.PointsToWriteOff > 0)
            {
                // The order is re-read by id before the lookup and before each operation call, so
                // each call works on the state left by the previous one.
                order = PluginContext.Operations.GetOrderById(order.Id);

                var paymentItem = GetPaymentItem(order);

                if (paymentItem == null)
                {
                    order = PluginContext.Operations.GetOrderById(order.Id);

                    // The new payment item is created for the points amount. Its sum is then set
                    // again through ChangePaymentItemSum, with the same value passed for all three
                    // amounts.
                    var item = operationService.AddPaymentItem(bonusData.PointsToWriteOff, null, paymentType, order, PluginContext.Operations.GetDefaultCredentials());

                    order = PluginContext.Operations.GetOrderById(order.Id);

                    operationService.ChangePaymentItemSum(bonusData.PointsToWriteOff, bonusData.PointsToWriteOff, bonusData.PointsToWriteOff, item, order, PluginContext.Operations.GetDefaultCredentials());
                }
                else if (paymentItem.Sum != bonusData.PointsToWriteOff && paymentItem.Status != PaymentStatus.Processed)
                {
                    // Reached only when the sum differs and the item is not yet Processed. A
                    // processed payment keeps its old sum even if the points changed.
                    order = PluginContext.Operations.GetOrderById(order.Id);

                    operationService.ChangePaymentItemSum(bonusData.PointsToWriteOff, bonusData.PointsToWriteOff, bonusData.PointsToWriteOff, paymentItem, order, PluginContext.Operations.GetDefaultCredentials());
                }
            }
        }

        /// <summary>
        /// Returns true when no points were to be written off, meaning bonus data is null or points
        /// are zero or less. Otherwise it is true only if a payment of the configured type exists,
        /// whatever its sum or status.
        /// </summary>
        public bool WasOrderClosedWithProperPaymentType(IOrder order, BonusData bonusData)
        {
            if (bonusData != null && bonusData.PointsToWriteOff > 0)
            {
                return GetPaymentItem(order) != null;
            }

            return true;
        }

        public IPaymentItem GetPaymentItem(IOrder order)
        {
            var paymentType = PaymentProcessor.PaymentType;

            // Returns the first payment of the configured type, or null when no type is configured.
            return order.Payments.FirstOrDefault(x => x.Type.Id == paymentType?.Id);
        }
    }
}
