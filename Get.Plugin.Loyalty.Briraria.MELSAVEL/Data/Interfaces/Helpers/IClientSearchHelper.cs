/*
 * Turns code text and phone text into strings, and an IOrder into the OrderData type that
 * CustomData holds.
 */
using Data.DTO.BonusSystemService;
using Resto.Front.Api.Data.Orders;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers
{
    public interface IClientSearchHelper
    {
        string GetFormatedCode(string code);

        string GetFormattedPhoneNumber(string phone);

        OrderData CreateOrderData(IOrder order);
    }
}
