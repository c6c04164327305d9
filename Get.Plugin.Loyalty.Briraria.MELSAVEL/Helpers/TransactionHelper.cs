/*
 * Builds the request for a closed order from the CustomData stored under the order's Id, not from
 * the order's current lines. The one exception is the receipt number, which comes from
 * order.Number. The customer is sent as a code or a phone, chosen by the stored search type.
 */
using System;
using Data.DTO.Enums;
using Data.DTO.WebApi.BonusSystem;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Resto.Front.Api.Data.Orders;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Helpers
{
    /// <summary>
    /// Builds the transaction of a closed order from the order and its stored custom data.
    /// </summary>
    internal class TransactionHelper : ITransactionHelper
    {
        private readonly ICustomDataService _customDataService;

        public TransactionHelper(ICustomDataService customDataService)
        {
            _customDataService = customDataService;
        }

        public TransactionRequest CreateTransactionForOrder(IOrder order)
        {
            // Without stored data there is nothing to send, so the method throws instead of
            // building a request with zero totals.
            if (!_customDataService.TryGet(order.Id, out var customData))
                throw new InvalidOperationException($"Order #{order.Number} ({order.Id}) has no stored loyalty data.");

            // Stored data must carry BonusData and OrderData; if either is null, this line or the
            // ones below throw NullReferenceException.
            var clientSearchData = customData.BonusData.ClientSearchData;

            // For example, ByCode with value "A1" gives Code "A1" and Phone null. Any other search
            // type than ByCode or ByPhoneNumber leaves both null. Order number 42 becomes
            // ReceiptNumber "42".
            return new TransactionRequest
            {
                Code = clientSearchData.SearchType == ClientSearch.ByCode ? clientSearchData.SearchValue : null,
                Phone = clientSearchData.SearchType == ClientSearch.ByPhoneNumber ? clientSearchData.SearchValue : null,
                Total = customData.OrderData.InitialResultSum,
                SkipLoyaltyTotal = customData.OrderData.IgnorableProductsSum,
                Points = customData.WriteOffBonuses,
                ReceiptNumber = order.Number.ToString()
            };
        }
    }
}
