/*
 * One operation, Refund, takes an IOrder and returns nothing.
 */
using Resto.Front.Api.Data.Orders;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers
{
    public interface IPaymentProcessorHelper
    {
        void Refund(IOrder order);
    }
}
