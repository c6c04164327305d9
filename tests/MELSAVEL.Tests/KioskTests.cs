/*
 * Drives the kiosk operations end to end. Each test builds a PluginRun, makes orders in its
 * in-memory host and calls the kiosk component. It then reads back the host's log, shutdown reason
 * and errors, the loyalty service's in-memory state and the data the plug-in stored for the order.
 * The usual path is to identify the guest, ask for the allowed hold, hold points as a bonus
 * payment item, then cancel or check out. A hold without identification or after checkout fails
 * with ApplyDiscountError. Amounts given to the kiosk are in hundredths, so 250 points come back
 * as 25000.
 */
using System;
using Get.Component.ExternalOperations.Exeptions;
using Get.Component.KioskExternalOperations.Enums;
using Get.Component.KioskExternalOperations.Handlers;
using Get.Component.KioskExternalOperations.Models.Common.Requests;
using Get.Component.KioskExternalOperations.Models.Loyalty.Requests;
using Get.Plugin.Loyalty.Briraria.MELSAVEL;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Core;
using Data.DTO.Enums;
using Xunit;

namespace MELSAVEL.Tests
{
    /// <summary>
    /// Kiosk operations through the component the plug-in registers, on an order of a burger (500)
    /// and a beer (300) from the skipped group.
    /// </summary>
    public class KioskTests
    {
        /// <summary>
        /// Exception codes are shorts, so the enum is cast before it is compared with
        /// ExternalOperationException.Code.
        /// </summary>
        private static short Error(ExternalOperationException.WellKnownErrors error) => (short)error;

        [Fact]
        public void Initialize_ReportsVersion_AndShutsDownOnAnOldKiosk()
        {
            using var run = new PluginRun();

            // Kiosk 2.1 against a 2.0 minimum is compatible and leaves the plug-in loaded. The
            // reply reports the plug-in assembly's own version.
            var ok = run.Kiosk.InitializeExternalPluginOperation(new InitializeExternalPluginRequest
                { KioskPluginVersion = new Version(2, 1), MinimalSupportedKioskPluginVersion = new Version(2, 0) });
            Assert.True(ok.Compatible);
            Assert.Equal(typeof(MelsavelLoyaltyPlugin).Assembly.GetName().Version.ToString(), ok.ExternalPluginVersion);
            Assert.Null(run.Host.ShutdownReason);

            // Since 1.9 is below the 2.0 minimum, the plug-in asks the host to shut it down and
            // unregisters its recipient from the service name.
            var old = run.Kiosk.InitializeExternalPluginOperation(new InitializeExternalPluginRequest
                { KioskPluginVersion = new Version(1, 9), MinimalSupportedKioskPluginVersion = new Version(2, 0) });
            Assert.False(old.Compatible);
            Assert.Contains("Unsupported kiosk plugin version", run.Host.ShutdownReason);
            Assert.Null(BrirariaRecipient.GetRegistered(CoreData.BrirariaServiceName));
        }

        /// <summary>
        /// Each phone form (leading 8, 7, none or +7) is normalised to +79161234567 and sent
        /// URL-encoded as %2B. A code given as a link is reduced to its ref value 123456. The total
        /// is 500.00, the burger without the skipped beer.
        /// </summary>
        [Theory]
        [InlineData(IdentifierType.Phone, "89161234567", "phone=%2B79161234567&total=500.00")]
        [InlineData(IdentifierType.Phone, "79161234567", "phone=%2B79161234567&total=500.00")]
        [InlineData(IdentifierType.Phone, "9161234567", "phone=%2B79161234567&total=500.00")]
        [InlineData(IdentifierType.Phone, "+79161234567", "phone=%2B79161234567&total=500.00")]
        [InlineData(IdentifierType.Code, "https://example.com/join?ref=123456", "code=123456&exchangeCode=False&total=500.00")]
        public void CheckGuest_FindsTheGuest(IdentifierType type, string identifier, string query)
        {
            using var run = new PluginRun();
            var order = run.NewOrder();

            var response = run.Kiosk.CheckGuestOperation(new LoyaltyCheckGuestRequest { OrderId = order.Id, IdentifierType = type, Identifier = identifier });

            Assert.False(response.AuthRequiresVerification);
            // The request shows up only in the log line, next to the guest's name. Checking a
            // guest stores nothing for the order.
            Assert.Contains(run.Host.LogLines, l => l.Message.Contains(query) && l.Message.Contains("Ivan Petrov"));
            Assert.Null(run.Stored(order));
        }

        [Fact]
        public void CheckGuest_RefusesUnknownCodesAndOtherIdentifierTypes()
        {
            using var run = new PluginRun();
            var order = run.NewOrder();

            // An unknown code fails as InvalidCard and carries the service's message. An e-mail
            // identifier instead throws a plain ArgumentException, not an
            // ExternalOperationException.
            var unknown = Assert.Throws<ExternalOperationException>(() => run.Kiosk.CheckGuestOperation(
                new LoyaltyCheckGuestRequest { OrderId = order.Id, IdentifierType = IdentifierType.Code, Identifier = "999999" }));
            Assert.Equal(Error(ExternalOperationException.WellKnownErrors.InvalidCard), unknown.Code);
            Assert.Contains("Код введен неверно или уже использован", unknown.Message);

            Assert.Throws<ArgumentException>(() => run.Kiosk.CheckGuestOperation(
                new LoyaltyCheckGuestRequest { OrderId = order.Id, IdentifierType = IdentifierType.Email, Identifier = "a@b.c" }));
        }

        [Fact]
        public void IdentifyGuest_ByCode_ExchangesTheCodeAndKeepsTheNewOne()
        {
            using var run = new PluginRun();
            var order = run.NewOrder();

            // Identifying by code exchanges it. The order keeps the new code the service now holds
            // for the customer, not the one typed in. The reply carries the 500-point balance.
            var response = run.Identify(order, IdentifierType.Code, PluginRun.Code);

            var stored = run.Stored(order).BonusData.ClientSearchData;
            Assert.Equal(ClientSearch.ByCode, stored.SearchType);
            Assert.NotEqual(PluginRun.Code, stored.SearchValue);
            Assert.Equal(run.State.Customers[0].Code, stored.SearchValue);
            Assert.Equal("Ivan Petrov", response.CustomerName);
            Assert.Equal(500, response.WalletToReturn.Balance);
            Assert.True(response.PointsEnabled);

            // The code typed in is used up.
            var again = run.NewOrder();
            Assert.Throws<ExternalOperationException>(() => run.Identify(again, IdentifierType.Code, PluginRun.Code));
        }

        [Fact]
        public void IdentifyGuest_ByPhone_StoresTheOrderData()
        {
            using var run = new PluginRun();
            var order = run.NewOrder();

            // A phone with a leading 8 is stored as PluginRun.Phone. The order number is stored
            // too, and the initial sum of 500 is the 800 order less the 300 beer.
            var response = run.Identify(order, IdentifierType.Phone, "89161234567");

            Assert.Equal(PluginRun.Phone, response.CustomerPhone);
            Assert.Equal("ivan@example.com", response.CustomerEmail);
            var stored = run.Stored(order);
            Assert.Equal(ClientSearch.ByPhoneNumber, stored.BonusData.ClientSearchData.SearchType);
            Assert.Equal(PluginRun.Phone, stored.BonusData.ClientSearchData.SearchValue);
            Assert.Equal(order.Number, stored.OrderNumber);
            Assert.Equal(500m, stored.OrderData.InitialResultSum);
        }

        [Fact]
        public void HoldAuth_AllowsTheServiceShareOfTheOrderWithoutSkippedItems()
        {
            using var run = new PluginRun();
            var order = run.NewOrder();
            run.Identify(order);

            var response = run.Kiosk.HoldAuthOperation(new LoyaltyHoldAuthRequest { OrderId = order.Id });

            // Half of the 500 that the skipped beer leaves.
            Assert.Equal(25000, response.MaxSum);
            // Points is the 500-point balance in hundredths. The stored 250 is the same cap given
            // in points.
            Assert.Equal(50000, response.Points);
            Assert.Equal(run.BonusType.Id, response.PaymentTypeId);
            Assert.Equal(250m, run.Stored(order).BonusData.AvailablePointsToWriteOff);
        }

        [Fact]
        public void HoldAuth_WithoutIdentification_IsAnApplyDiscountError()
        {
            using var run = new PluginRun();
            var order = run.NewOrder();

            // An order never identified has no stored data, so the hold fails with
            // ApplyDiscountError.
            var error = Assert.Throws<ExternalOperationException>(() => run.Kiosk.HoldAuthOperation(new LoyaltyHoldAuthRequest { OrderId = order.Id }));

            Assert.Equal(Error(ExternalOperationException.WellKnownErrors.ApplyDiscountError), error.Code);
        }

        [Fact]
        public void HoldPayment_AddsTheBonusItem_ASecondHoldReplacesIt_AndCancelRemovesIt()
        {
            using var run = new PluginRun();
            var order = run.NewOrder();
            run.Identify(order);

            // The 50 hold replaces the 100 hold instead of adding to it. That leaves one bonus
            // item of 50, and both stored amounts read 50. ApprovedSum 5000 is 50 in hundredths.
            run.Hold(order, 100);
            var response = run.Hold(order, 50);

            Assert.Equal(5000, response.ApprovedSum);
            Assert.Equal(order.Id, response.AdditionalInfo.OrderId);
            Assert.Equal(50m, run.BonusItem(order).Sum);
            Assert.Equal(50m, run.Stored(order).WriteOffBonuses);
            Assert.Equal(50m, run.Stored(order).BonusData.PointsToWriteOff);

            // Cancelling answers OK, removes the bonus item and sets both stored amounts back to
            // zero.
            var cancel = run.Kiosk.CancelPaymentOperation(new LoyaltyCancelPaymentRequest { OrderId = order.Id, HoldPaymentResponse = "hold-1" });

            Assert.Equal("OK", cancel.Status);
            Assert.Null(run.BonusItem(order));
            Assert.Equal(0m, run.Stored(order).WriteOffBonuses);
            Assert.Equal(0m, run.Stored(order).BonusData.PointsToWriteOff);
        }

        [Fact]
        public void Checkout_DropsTheStoredData_SoAHoldIsRefused()
        {
            using var run = new PluginRun();
            var order = run.NewOrder();
            run.Identify(order);

            // Checkout drops the order's stored data. A later hold is then refused as if no guest
            // were identified, and it adds no bonus item.
            run.Kiosk.CheckoutGuestOperation(new LoyaltyCheckOutRequest { OrderId = order.Id });

            Assert.Null(run.Stored(order));
            var error = Assert.Throws<ExternalOperationException>(() => run.Hold(order, 10));
            Assert.Equal(Error(ExternalOperationException.WellKnownErrors.ApplyDiscountError), error.Code);
            Assert.Null(run.BonusItem(order));
        }
    }
}
