/*
 * ButtonOperations calls LogGroupsInfo after a matching PIN. SettingsHelper calls LogPaymentTypes
 * when PaymentProcessor.PaymentType is null. The other three take an IOrder.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Data.DTO.BonusSystemService;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers
{
    public interface IIikoHelper
    {
        void LogGroupsInfo();

        void LogPaymentTypes();

        void AddOrChangePaymentItem(IOrder order, IOperationService operationService, BonusData bonusData);

        bool WasOrderClosedWithProperPaymentType(IOrder order, BonusData bonusData);

        IPaymentItem GetPaymentItem(IOrder order);
    }
}
