// Stand-in for the POS host's plug-in SDK (Resto.Front.Api): written from this project's own calls.
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;

namespace Resto.Front.Api.Extensions
{
    public static class OperationServiceExtensions
    {
        /// <summary>Adds a payment item the host processes itself (not an external one).</summary>
        public static IPaymentItem AddPaymentItem(this IOperationService operationService, decimal sum, string additionalData,
            IPaymentType paymentType, IOrder order, ICredentials credentials)
        {
            return operationService.AddNonExternalPaymentItem(sum, additionalData, paymentType, order, credentials);
        }

        /// <summary>Sets the item's sum to <paramref name="sum"/>; the two optional sums are accepted but not used.</summary>
        public static void ChangePaymentItemSum(this IOperationService operationService, decimal sum, decimal? requestedSum,
            decimal? approvedSum, IPaymentItem paymentItem, IOrder order, ICredentials credentials)
        {
            operationService.SetPaymentItemSum(sum, paymentItem, order, credentials);
        }
    }
}
