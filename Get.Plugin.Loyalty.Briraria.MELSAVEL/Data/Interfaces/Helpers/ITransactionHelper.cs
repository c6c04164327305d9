/*
 * TransactionHelper implements it and throws when the order has no stored CustomData.
 */
using Data.DTO.WebApi.BonusSystem;
using Resto.Front.Api.Data.Orders;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers
{
    public interface ITransactionHelper
    {
        TransactionRequest CreateTransactionForOrder(IOrder order);
    }
}
