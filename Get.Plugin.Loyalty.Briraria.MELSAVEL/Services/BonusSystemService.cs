using Data.DTO.BonusSystemService;
using Data.DTO.Enums;
using Data.DTO.WebApi.BonusSystem;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.UI;
using System;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Services
{
    /// <summary>
    /// Сервис для работы с бонусной системой
    /// </summary>
    public class BonusSystemService : IBonusSystemService
    {
        /// <summary>
        /// Сервис работы с кастом датой
        /// </summary>
        private readonly ICustomDataService _customDataService;

        /// <summary>
        /// Хелпер для исполбзования игнорабельных продуктовых групп
        /// </summary>
        private readonly IIgnorableProductGroupHelper _ignorableProductGroupHelper;

        /// <summary>
        /// Конструктор BonusSystemService
        /// </summary>
        /// <param name="customDataService">Сервис работы с кастом датой</param>
        /// <param name="ignorableProductGroupHelper">Хелпер для исполбзования игнорабельных продуктовых групп</param>
        public BonusSystemService(ICustomDataService customDataService,
            IIgnorableProductGroupHelper ignorableProductGroupHelper)
        {
            _customDataService = customDataService;
            _ignorableProductGroupHelper = ignorableProductGroupHelper;
        }

        /// <summary>
        /// Проверка использует ли заказ бонусную систему
        /// </summary>
        /// <param name="orderId">ID заказа</param>
        /// <returns>Используется ли заказ бонусной системой</returns>
        public bool IsOrderWithClientUsesBonusSystem(Guid orderId)
        {
            // The order is fetched only for its Id; the custom data is keyed by that Id.
            var order = PluginContext.Operations.GetOrderById(orderId);
            // True only when stored custom data exists and carries BonusData; an order without
            // stored data counts as not using the bonus system.
            return _customDataService.TryGet(order.Id, out var customData) &&
                customData != null &&
                customData.BonusData != null;
        }

        /// <summary>
        /// Можно ли начислить клиенту бонусы
        /// </summary>
        /// <param name="clientInfo">Информация о клиенте</param>
        /// <returns>Можно ли начислить клиенту бонусы</returns>
        public bool IsPointsAccrueAvailable(ClientInfo clientInfo)
        {
            // Points accrue only when the participant's discount rate is exactly zero; any nonzero
            // rate disables accrual.
            return clientInfo.User.Participant.DiscountRate == decimal.Zero;
        }

        /// <summary>
        /// Можно ли списать клиенту бонусы
        /// </summary>
        /// <param name="clientSearchData">Данные поиска клиента</param>
        /// <param name="order">Информация о заказе</param>
        /// <returns>Можно ли списать клиенту бонусы</returns>
        public bool IsPointsWriteOffAvailable(ClientSearchData clientSearchData, IOrder order)
        {
            // Write-off needs a valid sum of ignorable products and a client found by code or
            // phone number; any other search type never allows a write-off.
            return _ignorableProductGroupHelper.IsIgnorableProductsSumValid(order) &&
                   (clientSearchData.SearchType == ClientSearch.ByCode || clientSearchData.SearchType == ClientSearch.ByPhoneNumber);
        }

        /// <summary>
        /// Получить количество баллов к списанию
        /// </summary>
        /// <param name="clientInfo">Информация о клиенте</param>
        /// <param name="clientSearchData">Данные поиска клиента</param>
        /// <param name="order">Информация о заказе</param>
        /// <returns>Количество баллов к списанию</returns>
        public decimal GetPointsToWriteOff(ClientInfo clientInfo, ClientSearchData clientSearchData, IOrder order)
        {
            // When write-off is not allowed the result is zero, not the service's MaxPoints.
            return IsPointsWriteOffAvailable(clientSearchData, order)
                ? clientInfo.Purchase.MaxPoints
                : decimal.Zero;
        }

        /// <summary>
        /// Получить сумму заказа, которую должен оплатить клиент с учетом всех примененных средств программы лояльности
        /// </summary>
        /// <param name="orderData">Информация о заказе</param>
        /// <param name="bonusData">Информация о бонусах</param>
        public decimal GetAmountToBePaid(OrderData orderData, BonusData bonusData)
        {
            // Example: an initial sum of 1000 with a bonus total of 150 leaves 850 to pay. There
            // is no lower bound, so the result can go negative.
            return orderData.InitialResultSum - bonusData.Total;
        }
    }
}
