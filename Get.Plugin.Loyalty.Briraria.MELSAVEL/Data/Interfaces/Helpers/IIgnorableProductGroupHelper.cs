/*
 * A yes/no check on an IOrder, and a decimal sum looked up by order id alone.
 */
using System;
using Resto.Front.Api.Data.Orders;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers
{
    public interface IIgnorableProductGroupHelper
    {
        bool IsIgnorableProductsSumValid(IOrder order);

        decimal GetIgnorableProductsSum(Guid orderId);
    }
}
