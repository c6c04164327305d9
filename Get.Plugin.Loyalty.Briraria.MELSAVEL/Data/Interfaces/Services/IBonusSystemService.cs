/*
 * Gives a decimal point amount from a ClientInfo, a ClientSearchData and an IOrder taken together.
 */
using Data.DTO.BonusSystemService;
using Data.DTO.WebApi.BonusSystem;
using Resto.Front.Api.Data.Orders;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services
{
    public interface IBonusSystemService
    {
        decimal GetPointsToWriteOff(ClientInfo clientInfo, ClientSearchData clientSearchData, IOrder order);
    }
}
