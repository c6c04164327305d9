/*
 * Exercises the plug-in as the host's payment system for points. A held bonus item is written off
 * when the host closes the order and refunded when the order is deleted or its payments are
 * returned. A close is refused with an error message, leaving the order New, when the bonus item
 * doesn't match the stored hold or the order has no stored data. The silent entry points work; the
 * tested interactive ones throw.
 */
using System;
using System.Linq;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Data.DTO.BonusSystemService;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Exceptions;
using Xunit;

namespace MELSAVEL.Tests
{
    /// <summary>
    /// The plug-in as the host's payment system for points, called by the in-memory host.
    /// </summary>
    public class PaymentTests
    {
        [Fact]
        public void ClosingAHeldOrder_WritesOffOnce_AndDeletingItRefunds()
        {
            using var run = new PluginRun();
            var order = run.NewOrder();
            run.Identify(order);
            run.Hold(order, 100);

            Assert.True(run.Host.CloseOrder(order));

            // 500 - 100 written off + 5% cashback on the 400 paid otherwise.
            Assert.Equal(420m, run.Points);
            // The order's stored transaction names the single operation sent, matched by id.
            var sent = run.Stored(order).SentTransaction;
            Assert.Equal(order.Id, sent.OrderId);
            var operation = Assert.Single(run.State.Operations);
            Assert.Equal(sent.TransactionId, operation.Id);

            // Paying silently again and then setting the status to Closed sends no second
            // operation.
            var processor = (IPaymentProcessor)run.Host.PaymentSystems.Single();
            processor.PaySilently(100, order, run.BonusItem(order), Guid.NewGuid(), null, null, null, null);
            run.Host.SetOrderStatus(order, OrderStatus.Closed);
            Assert.Single(run.State.Operations);

            // Deleting the order undoes both the write-off and the cashback, back to 500, and
            // drops the stored data.
            run.Host.DeleteOrder(order);

            Assert.Equal(500m, run.Points);
            Assert.True(operation.Refunded);
            Assert.Null(run.Stored(order));
            Assert.Empty(run.Host.ErrorMessages);
        }

        [Fact]
        public void ReturnPayment_OnlyOnTheTerminalThatLastChangedTheOrder_QuietForUnknownOrders_AndRefusedWhenTheRefundFails()
        {
            using var run = new PluginRun();
            var order = run.NewOrder();
            run.Identify(order);
            run.Hold(order, 100);
            run.Host.CloseOrder(order);
            var processor = run.Host.PaymentSystems.Single();

            // A return for an unknown order id passes quietly. A return made after another
            // terminal last changed the order is ignored, so the 420 balance and the stored data
            // stay.
            processor.ReturnPaymentSilently(100, Guid.NewGuid(), run.BonusType.Id, Guid.NewGuid(), null, null, null, null);
            run.Host.SetLastChangedTerminal(order, Guid.NewGuid());
            run.Host.ReturnPayments(order);

            Assert.Equal(420m, run.Points);
            Assert.NotNull(run.Stored(order));
            Assert.Empty(run.Host.ErrorMessages);

            // On the second order, 100 written off plus 5% of the remaining 400 takes 420 to 340.
            // A changed API key then makes the refund fail: the item stays Processed, the sent
            // transaction is kept and an error is shown.
            var refused = run.NewOrder();
            run.Identify(refused);
            run.Hold(refused, 100);
            run.Host.CloseOrder(refused);
            run.State.Company.ApiKey = "changed";
            run.Host.ReturnPayments(refused);

            Assert.Equal(340m, run.Points);
            Assert.Equal(PaymentStatus.Processed, run.BonusItem(refused).Status);
            Assert.NotNull(run.Stored(refused).SentTransaction);
            Assert.Contains("Не удалось оформить возврат по транзакции в УДС Бизнес", run.Host.ErrorMessages);

            // With the key restored, the same return goes through. The balance is back to 420, the
            // item is Returned and the stored data is dropped.
            run.State.Company.ApiKey = "secret-key";
            run.Host.ReturnPayments(refused);

            Assert.Equal(420m, run.Points);
            Assert.Equal(PaymentStatus.Returned, run.BonusItem(refused).Status);
            Assert.Null(run.Stored(refused));
        }

        [Fact]
        public void PaySilently_RefusesMismatchedSums_ZeroWriteOffs_AndOrdersWithoutData()
        {
            using var run = new PluginRun();
            var iiko = ServiceFactory.GetService<IIikoHelper>();

            // Here 100 was held but the bonus item was resized to 80, so closing is refused for
            // the mismatch.
            var mismatched = run.NewOrder();
            run.Identify(mismatched);
            run.Hold(mismatched, 100);
            iiko.AddOrChangePaymentItem(mismatched, PluginContext.Operations, new BonusData { PointsToWriteOff = 80 });

            // This order was identified but never held, so no write-off is stored while the item
            // asks for 30.
            var zero = run.NewOrder();
            run.Identify(zero);
            iiko.AddOrChangePaymentItem(zero, PluginContext.Operations, new BonusData { PointsToWriteOff = 30 });

            // This order was never identified, so it has no stored data at all.
            var unknown = run.NewOrder();
            iiko.AddOrChangePaymentItem(unknown, PluginContext.Operations, new BonusData { PointsToWriteOff = 30 });

            Assert.False(run.Host.CloseOrder(mismatched));
            Assert.False(run.Host.CloseOrder(zero));
            Assert.False(run.Host.CloseOrder(unknown));

            // Each refused close adds one message, in the order the closes were tried.
            Assert.Equal(new[]
            {
                $"Ожидалось списание баллов на\nсумму {100.0m}, при этом на типе оплаты указана сумма {80m}. ",
                "Неплюсуется;\nно не списывается к-во баллов по скидке: {0}; к-во доступных: {1}",
                "Эвотор: Используемая программа лояльности УДС, заказ не закрыт с применением УДС: заказ не содержит дополнительной информации. Smartec: текущий заказ не содержит дополнительной информации УДС, установите необходимые значения в свойствах заказа."
            }, run.Host.ErrorMessages);
            // All three orders stay New, no operation reaches the service and the 500 balance is
            // untouched.
            Assert.All(new[] { mismatched, zero, unknown }, o => Assert.Equal(OrderStatus.New, o.Status));
            Assert.Empty(run.State.Operations);
            Assert.Equal(500m, run.Points);
        }

        [Fact]
        public void InteractiveEntries_AreRefused()
        {
            using var run = new PluginRun();
            var order = run.NewOrder();
            var processor = run.Host.PaymentSystems.Single();
            var id = run.BonusType.Id;
            // Each of these entry points throws PaymentActionFailedException with the
            // silent-payments-only message.
            Action[] calls =
            {
                () => processor.Pay(1, order, null, Guid.NewGuid(), null, null, null, null, null, null),
                () => processor.CollectData(order.Id, id, null, null, null, null),
                () => processor.OnPaymentDeleting(order, null, null, null, null, null, null),
                () => processor.OnPreliminaryPaymentEditing(order, null, null, null, null, null, null),
                () => processor.EmergencyCancelPayment(1, order.Id, id, Guid.NewGuid(), null, null, null, null, null),
                () => processor.ReturnPaymentWithoutOrder(1, order.Id, id, null, null, null, null)
            };

            foreach (var call in calls)
            {
                var error = Assert.Throws<PaymentActionFailedException>(call);
                Assert.StartsWith("Плагин поддерживает только тихие платежи", error.Message);
            }

            // CanPaySilently is false without an order id and also for the id of an order the host
            // doesn't have.
            Assert.False(processor.CanPaySilently(1, null, id, null));
            Assert.False(processor.CanPaySilently(1, Guid.NewGuid(), id, null));
        }
    }
}
