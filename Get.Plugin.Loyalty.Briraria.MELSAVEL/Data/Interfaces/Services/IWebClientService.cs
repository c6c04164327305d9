/*
 * SettingsHelper.CheckApiSettings calls SetMelsavelBase and then GetCompanySettings, but only
 * after BaseUrl, OrgId and Token pass its checks. ExceptionHandler reports anything they throw.
 */
using Data.DTO.WebApi.BonusSystem;
using MELSAVEL.Data.DTO.Core;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services
{
    public interface IWebClientService
    {
        void SetMelsavelBase();

        CompanySettings GetCompanySettings();

        ClientInfo GetClientInfoByCode(string code, decimal orderSum, decimal ignorableProductsSum, bool exchangeCode);

        ClientInfo GetClientInfoByPhone(string phone, decimal orderSum, decimal ignorableProductsSum);

        SentTransactionData SendClosedWithBonusOrderData(IOrder order, IUser cashier);

        /// <summary>
        /// Takes the SentTransactionData type that SendClosedWithBonusOrderData returns.
        /// </summary>
        void RefundTransaction(SentTransactionData sourceTransaction);
    }
}
