/*
 * Normalizes customer identifiers entered at the till and builds the order sums for the bonus
 * system. A code is reduced to its digits, and a phone number is rewritten with a "+7" prefix.
 * Order data is built from a freshly fetched order and the ignorable product sum supplied by the
 * injected helper.
 */
using Data.DTO.BonusSystemService;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Resto.Front.Api.Data.Orders;
using System.Text.RegularExpressions;
using Resto.Front.Api;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Helpers
{
    internal class ClientSearchHelper : IClientSearchHelper
    {
        private readonly IIgnorableProductGroupHelper _ignorableProductGroupHelper;

        public ClientSearchHelper(IIgnorableProductGroupHelper ignorableProductGroupHelper)
        {
            _ignorableProductGroupHelper = ignorableProductGroupHelper;
        }

        #region Public methods

        /// <inheritdoc />
        public string GetFormatedCode(string code)
        {
            // Group 1 matches a string made only of digits, and group 2 matches the digits after
            // "?ref=". For example, "12345" gives "12345" and "x?ref=987" gives "987". With no
            // match both groups fail, so an empty string is returned.
            var rx = new Regex(@"(^\d+$)|\?ref=(\d+)");

            var match = rx.Match(code);

            return match.Groups[1].Success ?
                match.Groups[1].Value :
                match.Groups[2].Value;
        }

        /// <inheritdoc />
        public string GetFormattedPhoneNumber(string phone)
        {
            const string countryCode = "+7";
            const string countryCodeAlt = "7";

            const string countryCodeAlt2 = "+8";
            const string countryCodeAlt3 = "8";

            // Checks run in this order: "7", then "+8", then "8". For example, "79991234567" and
            // "89991234567" both become "+79991234567". A number already starting with "+7" is
            // returned as is.
            if (phone.StartsWith(countryCodeAlt))
            {
                return countryCode + phone.Substring(countryCodeAlt.Length);
            }

            if (phone.StartsWith(countryCodeAlt2))
            {
                return countryCode + phone.Substring(countryCodeAlt2.Length);
            }

            if (phone.StartsWith(countryCodeAlt3))
            {
                return countryCode + phone.Substring(countryCodeAlt3.Length);
            }

            // Only a bare 10-digit number gets "+7" prepended. Any other length is returned
            // unchanged.
            if (!phone.StartsWith(countryCode) && phone.Length == 10)
            {
                return countryCode + phone;
            }

            return phone;
        }

        /// <inheritdoc />
        public OrderData CreateOrderData(IOrder order)
        {
            // Re-reads the order by id so the sums reflect its current state.
            order = PluginContext.Operations.GetOrderById(order.Id);

            var ignorableProductsSum = _ignorableProductGroupHelper.GetIgnorableProductsSum(order.Id);

            // If the ignorable sum is not below the order total, the whole ResultSum counts as
            // ignorable.
            var orderData = new OrderData
            {
                InitialResultSum = order.ResultSum,
                IgnorableProductsSum = _ignorableProductGroupHelper.IsIgnorableProductsSumValid(order) ?
                    ignorableProductsSum :
                    order.ResultSum
            };

            // When ResultSumExcludeIgnorableProductsSum is non-zero, a new OrderData carrying only
            // that value as InitialResultSum is returned. Otherwise the first object is kept.
            orderData = orderData.ResultSumExcludeIgnorableProductsSum != decimal.Zero ?
                new OrderData { InitialResultSum = orderData.ResultSumExcludeIgnorableProductsSum } :
                orderData;

            return orderData;
        }

        #endregion
    }
}
