using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers
{
    public interface IIikoHelper
    {
        void LogGroupsInfo();

        void LogPaymentTypes();

        void AddOrChangePaymentItem(IOrder order, IOperationService operationService, global::Data.DTO.BonusSystemService.BonusData bonusData);

        bool WasOrderClosedWithProperPaymentType(IOrder order, global::Data.DTO.BonusSystemService.BonusData bonusData);

        IPaymentItem GetPaymentItem(IOrder order);
    }
}
