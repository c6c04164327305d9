/*
 * Tests two helpers from the plug-in's service factory on orders built in the in-memory host of a
 * PluginRun, which is disposed at the end of each test. The first test checks which lines count as
 * skipped and how their sum is cut. The second checks how the bonus payment item is added, resized
 * and judged against the points due.
 */
using Data.DTO.BonusSystemService;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Resto.Front.Api;
using Resto.Front.Api.Extensions;
using Resto.Front.Api.Data.Payments;
using Xunit;

namespace MELSAVEL.Tests
{
    public class HelperTests
    {
        [Fact]
        public void IgnorableSum_CountsWholeLinesTouchingSkippedGroups_LeavesDeletedOut_AndTruncates()
        {
            using var run = new PluginRun();
            var helper = ServiceFactory.GetService<IIgnorableProductGroupHelper>();
            var order = run.Host.CreateOrder();
            run.Host.AddProductItem(order, run.Beer, 300.555m);
            run.Host.AddProductItem(order, run.Burger, 100m, (run.Beer, 0.004m));
            run.Host.AddCompoundItem(order, (run.Burger, 50m), (run.Beer, 40m), (run.Burger, 1m));
            run.Host.AddProductItem(order, run.Burger, 200m);
            run.Host.DeleteItem(order, run.Host.AddProductItem(order, run.Beer, 1000m));

            // The lines counted are the 300.555 beer, the burger whose 0.004 beer modifier makes
            // its whole 100.004 count, and the compound item with a beer secondary, counted whole
            // as 50 + 40 + 1 = 91. The 200 burger and the deleted 1000 beer are left out. The
            // total of 491.559 becomes 491.55, so the sum is truncated, not rounded.
            Assert.Equal(491.55m, helper.GetIgnorableProductsSum(order.Id));
            Assert.True(helper.IsIgnorableProductsSumValid(order));

            var onlyBeer = run.Host.CreateOrder();
            run.Host.AddProductItem(onlyBeer, run.Beer, 300m);
            // With beer alone the skipped sum is the whole order, and the check fails; the first
            // order passed because of its 200 burger.
            Assert.False(helper.IsIgnorableProductsSumValid(onlyBeer));
        }

        [Fact]
        public void IikoHelper_AddsOrChangesTheBonusItem_AndChecksTheOrdersPayment()
        {
            // This run uses an empty setup in place of the default one. With 70 points due, an
            // order paid only in cash fails the check.
            using (var noBonusType = new PluginRun(setup: r => { }))
            {
                var paidInCash = noBonusType.NewOrder();
                PluginContext.Operations.AddPaymentItem(800, null, noBonusType.Cash, paidInCash, PluginContext.Operations.GetDefaultCredentials());
                Assert.False(ServiceFactory.GetService<IIikoHelper>().WasOrderClosedWithProperPaymentType(paidInCash, new BonusData { PointsToWriteOff = 70 }));
            }

            using var run = new PluginRun();
            var helper = ServiceFactory.GetService<IIikoHelper>();
            var order = run.NewOrder();
            var bonusData = new BonusData { PointsToWriteOff = 70 };

            Assert.False(helper.WasOrderClosedWithProperPaymentType(order, bonusData));

            // The first call adds a bonus-type item for the 70 points, in New status.
            helper.AddOrChangePaymentItem(order, PluginContext.Operations, bonusData);
            var item = helper.GetPaymentItem(order);
            Assert.Equal(70m, item.Sum);
            Assert.Equal(PaymentStatus.New, item.Status);

            bonusData.PointsToWriteOff = 40;
            // The second call resizes that same item instead of adding one, so the order still has
            // a single payment.
            helper.AddOrChangePaymentItem(order, PluginContext.Operations, bonusData);
            Assert.Same(item, Assert.Single(order.Payments));
            Assert.Equal(40m, item.Sum);
            Assert.True(helper.WasOrderClosedWithProperPaymentType(order, bonusData));
            // With default BonusData, a fresh order with no payment passes.
            Assert.True(helper.WasOrderClosedWithProperPaymentType(run.NewOrder(), new BonusData()));
        }
    }
}
