/*
 * Checks that the order tracker settles orders not paid with points. An identified guest's closed
 * order is reported to the loyalty service once and refunded when the order is deleted. Orders
 * with no guest, or never closed, send nothing.
 */
using Resto.Front.Api;
using Resto.Front.Api.Extensions;
using Resto.Front.Api.Data.Orders;
using Xunit;

namespace MELSAVEL.Tests
{
    /// <summary>
    /// Orders settled by the order tracker as the host changes them.
    /// </summary>
    public class OrderTrackerTests
    {
        [Fact]
        public void IdentifiedOrderPaidOtherwise_IsSentOnce_AndRefundedWhenDeleted()
        {
            using var run = new PluginRun();
            var order = run.NewOrder();
            run.Identify(order);
            // The order is paid fully in cash with no bonus item, so nothing is written off.
            PluginContext.Operations.AddPaymentItem(800, null, run.Cash, order, PluginContext.Operations.GetDefaultCredentials());

            Assert.True(run.Host.CloseOrder(order));
            run.Host.SetOrderStatus(order, OrderStatus.Closed);

            // 5% cashback on the 500 outside the skipped group.
            var operation = Assert.Single(run.State.Operations);
            // The operation carries 0 points. The 525 balance is 500 plus 5% of 500, and the
            // stored transaction id ties the order to that operation.
            Assert.Equal(0m, operation.Points);
            Assert.Equal(525m, run.Points);
            Assert.Equal(operation.Id, run.Stored(order).SentTransaction.TransactionId);

            // Deleting the order refunds the operation, returns the balance to 500 and drops the
            // stored data.
            run.Host.DeleteOrder(order);

            Assert.True(operation.Refunded);
            Assert.Equal(500m, run.Points);
            Assert.Null(run.Stored(order));
            Assert.Empty(run.Host.ErrorMessages);
        }

        [Fact]
        public void OrdersWithoutSentTransactionsOrData_AreLeftAlone()
        {
            using var run = new PluginRun();
            var anonymous = run.NewOrder();
            var abandoned = run.NewOrder();
            run.Identify(abandoned);

            // The anonymous order is closed and deleted, and the identified one is deleted without
            // closing. Neither reaches the service, yet the identified order's stored data is
            // still dropped.
            run.Host.CloseOrder(anonymous);
            run.Host.DeleteOrder(anonymous);
            run.Host.DeleteOrder(abandoned);

            Assert.Empty(run.State.Operations);
            Assert.Null(run.Stored(abandoned));
            Assert.Empty(run.Host.ErrorMessages);
        }
    }
}
