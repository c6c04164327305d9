/*
 * Handles the loyalty operations that the host sends for an order. A guest is looked up by phone
 * or code through the web client service, and each order gets a CustomData record, kept in the
 * custom data service under the order id. The record is created by IdentifyGuestOperation.
 * HoldAuthOperation, HoldPaymentOperation and CancelPaymentOperation all require it and throw if
 * it is missing, and CheckoutGuestOperation removes it. Holding and cancelling add or delete an
 * external payment item of the static PaymentProcessor.PaymentType, then store the new write-off.
 * Amounts reach the host in hundredths: they are multiplied by 100 on the way out and divided by
 * 100 on the way in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Get.Component.KioskExternalOperations.Enums;
using Get.Component.KioskExternalOperations.Models.Common;
using Get.Component.KioskExternalOperations.Models.Common.DTOs;
using Get.Component.KioskExternalOperations.Models.Common.Requests;
using Get.Component.KioskExternalOperations.Models.Common.Responses;
using Get.Component.KioskExternalOperations.Models.Loyalty;
using Get.Component.KioskExternalOperations.Models.Loyalty.DTOs;
using Get.Component.KioskExternalOperations.Models.Loyalty.Requests;
using Get.Component.KioskExternalOperations.Models.Loyalty.Responses;
using Get.Component.ExternalOperations.Exeptions;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Helpers;
using Get.Plugin.Loyalty.Briraria.MELSAVEL.Data.Interfaces.Services;
using System.Reflection;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.Extensions;
using MELSAVEL.WebAPI.Exceptions;
using Data.DTO.BonusSystemService;
using Data.DTO.Enums;
using MELSAVEL.Data.DTO.Core;
using Resto.Front.Api.Data.Security;

namespace Get.Plugin.Loyalty.Briraria.MELSAVEL.Core
{
    /// <summary>
    /// Класс, обрабатывающий внешние операции. 
    /// </summary>
    internal class ExternalOperationProcessor : ILoyaltyExternalOperationsProcessor
    {
        private readonly ILogService _log;
        private readonly IWebClientService _webClientService;
        private readonly IBonusSystemService _bonusSystemService;
        private readonly IClientSearchHelper _clientSearchHelper;
        private readonly ICustomDataService _customDataService;
        /// <summary>
        /// Taken once, when the processor is constructed, and passed to every add and delete of an
        /// external payment item below.
        /// </summary>
        private readonly ICredentials _credentials = PluginContext.Operations.GetDefaultCredentials();

        /// <summary>
        /// Only stores the dependencies. Nothing is checked for null here, so a missing service
        /// fails later, on first use.
        /// </summary>
        public ExternalOperationProcessor(ILogService log,
            IWebClientService webClientService,
            IBonusSystemService bonusSystemService,
            IClientSearchHelper clientSearchHelper,
            ICustomDataService customDataService)
        {
            _log = log;
            _webClientService = webClientService;
            _bonusSystemService = bonusSystemService;
            _clientSearchHelper = clientSearchHelper;
            _customDataService = customDataService;
        }

        /// <summary>
        /// операция « проверка гостя».
        /// На вход поступает запрос с указанием, что идентификатор ЕЗ (id, гид).
        /// Результат =: флаг, что авторизация не требует подтверждения. 
        /// </summary>
        public LoyaltyCheckGuestResponse CheckGuestOperation(LoyaltyCheckGuestRequest loyaltyCheckGuestRequest)
        {
            // Only UserDefinedException is turned into an InvalidCard error. The ArgumentException
            // below and any other exception leave the method unchanged.
            try
            {
                // Only phone and code identifiers are accepted, and any other type is rejected
                // before the order is read or a lookup is made.
                if (loyaltyCheckGuestRequest.IdentifierType != IdentifierType.Phone &&
                    loyaltyCheckGuestRequest.IdentifierType != IdentifierType.Code)
                {
                    throw new ArgumentException("Loyalty identifier type must be phone or code!");
                }

                var order = PluginContext.Operations.GetOrderById(loyaltyCheckGuestRequest.OrderId);
                // The identifier is normalized by the helper, with a different formatter for each
                // type, before it is sent to the service.
                var bonusIdentifier = loyaltyCheckGuestRequest.IdentifierType == IdentifierType.Phone
                    ? _clientSearchHelper.GetFormattedPhoneNumber(loyaltyCheckGuestRequest.Identifier)
                    : _clientSearchHelper.GetFormatedCode(loyaltyCheckGuestRequest.Identifier);

                // The order data supplies InitialResultSum and IgnorableProductsSum, which go with
                // every client lookup.
                var orderData = _clientSearchHelper.CreateOrderData(order);
                
                if (loyaltyCheckGuestRequest.IdentifierType != IdentifierType.Phone)
                {
                    // The code lookup here passes false as its last argument.
                    // IdentifyGuestOperation passes true for the same call.
                    var bonus =  _webClientService
                        .GetClientInfoByCode(bonusIdentifier, orderData.InitialResultSum, orderData.IgnorableProductsSum, false);
                    
                    // For a code, a null result means no guest was found and is reported as
                    // InvalidCard.
                    if (bonus == null)
                        throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.InvalidCard,
                            $"No guests found by {bonusIdentifier}.");
                }
                else
                {
                    // The phone lookup result is not used. Only an exception thrown by the call
                    // stops the check.
                    _webClientService.GetClientInfoByPhone(bonusIdentifier, orderData.InitialResultSum, orderData.IgnorableProductsSum);
                }

                // A guest that passed the lookup is never asked for further verification.
                return new LoyaltyCheckGuestResponse
                {
                    AuthRequiresVerification = false
                };
            }
            catch (UserDefinedException exception)
            {
                // The message quotes the identifier as the request sent it, not the formatted one.
                throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.InvalidCard,
                    "No guests found by identifier \"" + loyaltyCheckGuestRequest.Identifier + "\". Error:\"" + exception.Message + "\"");
            }
        }


        /// <summary>
        /// операция « отмена/подтверждение оплаты за весь заказ»
        /// НШУ: инициализация оплаты могла не быть вызвана (например, типов оплаты больше одного), 
        /// потом ЕОС - отмена заказа, вызывается отмена.
        /// </summary>
        public LoyaltyCheckOutResponse CheckoutGuestOperation(LoyaltyCheckOutRequest loyaltyCheckOutRequest)
        {
            try
            {
                // GetOrderById is used here, not TryGetOrderById, so an unknown order surfaces as
                // an exception that the catch below wraps.
                var order = PluginContext.Operations.GetOrderById(loyaltyCheckOutRequest.OrderId);

                // Drops the per-order record. Until IdentifyGuestOperation runs again, the hold
                // operations for this order fail with "not contains identify external data".
                _customDataService.Remove(order.Id);

                return new LoyaltyCheckOutResponse
                {
                    Messages = new List<Message>()
                };
            }
            catch (Exception exception)
            {
                // Every exception is logged in full and then wrapped as ApplyDiscountError.
                PluginContext.Log.Error($"{exception}");
                throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.ApplyDiscountError,
                    exception);
            }
        }

        /// <summary>
        /// операция « холдирование на сумму в заказе с начислением максимальной скидки».
        /// </summary>
        public LoyaltyHoldAuthResponse HoldAuthOperation(LoyaltyHoldAuthRequest loyaltyHoldAuthRequest)
        {
            try
            {

                var orderId = loyaltyHoldAuthRequest.OrderId;
                // TryGetOrderById can return null. A null order is turned into an
                // ApplyDiscountError with the id.
                var order = PluginContext.Operations.TryGetOrderById(orderId);
                if (order == null)
                    throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.ApplyDiscountError,
                    $"Cannot get order by id: {orderId}");

                // The record must already exist, created by IdentifyGuestOperation. Without it
                // there is no stored search type or value to look the guest up again.
                if (!_customDataService.TryGet(order.Id, out var customData))
                {
                    throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.ApplyDiscountError,
                     "Order not contains identify external data!");
                }


                // BonusData holds ClientSearchData, which is read right below, so it must be
                // present.
                if (customData.BonusData == null)
                {
                    throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.ApplyDiscountError,
                        "Cannot deserialize order external data to type BonusData");
                }

                // PaymentProcessor.PaymentType is static state shared with the payment side. Its
                // Id is needed for the response, so the hold stops if it is not set.
                if (PaymentProcessor.PaymentType == null)
                {
                    throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.ApplyDiscountError,
                        "Paymet type for BRIRARIA MELSAVEL Loyalty not found.");
                }

                // The order data is built again because the order may have changed since
                // identification, and the lookup needs the current sums.
                var orderData = _clientSearchHelper.CreateOrderData(order);

                // Any search type other than ByPhoneNumber goes to the code lookup, where a null
                // result becomes InvalidCard. The phone lookup result is used as returned.
                var bonusInfo = customData.BonusData.ClientSearchData.SearchType != ClientSearch.ByPhoneNumber ?
                        _webClientService.GetClientInfoByCode(customData.BonusData.ClientSearchData.SearchValue, orderData.InitialResultSum, orderData.IgnorableProductsSum, false) ?? throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.InvalidCard, "No guests found by " + customData.BonusData.ClientSearchData.SearchValue + ".") :
                        _webClientService.GetClientInfoByPhone(customData.BonusData.ClientSearchData.SearchValue, orderData.InitialResultSum, orderData.IgnorableProductsSum);

                // BonusData is rebuilt from the fresh lookup. PointsToWriteOff and DiscountAmount
                // go back to zero and the earlier search data is kept. WriteOffBonuses is not
                // touched here.
                customData.BonusData = new BonusData
                {
                    AvailablePointsToWriteOff = bonusInfo.Purchase?.MaxPoints ?? decimal.Zero,
                    Balance = bonusInfo.User.Participant.Points,
                    ClientName = bonusInfo.User.DisplayName,
                    ClientSearchData = customData.BonusData.ClientSearchData,
                    DiscountAmount = decimal.Zero,
                    PointsToWriteOff = decimal.Zero,
                };

                customData.OrderData = orderData;
                customData.ClientInfo = bonusInfo;

                // The record is saved with the fresh client and order data before the write-off
                // amount is worked out.
                _customDataService.AddOrUpdate(customData);

                // The write-off limit comes from the bonus system service, given the client info,
                // the search data and the order.
                var acceptedBonus = _bonusSystemService.GetPointsToWriteOff(bonusInfo, customData.BonusData.ClientSearchData, order);

                // The cast to int happens before the multiplication. For example, acceptedBonus
                // 12.7 becomes 12 and MaxSum is 1200. Points is converted the same way.
                return new LoyaltyHoldAuthResponse
                {
                    PaymentTypeId = PaymentProcessor.PaymentType.Id,
                    ExtPaymentValidate = "",
                    MaxSum = (int)acceptedBonus * 100,
                    Points = (int)bonusInfo.User.Participant.Points * 100,
                    PointsEquiv = 0,
                    Messages = new List<Message>(),
                    PaymentSystemKey = CoreData.PaymentSystemKey
                };
            }
            catch (UserDefinedException exception)
            {
                // The order and the record are read again so the message can quote the stored
                // search value rather than an identifier from the request.
                IOrder order = PluginContext.Operations.TryGetOrderById(loyaltyHoldAuthRequest.OrderId);
                _customDataService.TryGet(order.Id, out var customData);
                throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.InvalidCard,
                    "No guests found by identifier \"" + customData.BonusData.ClientSearchData.SearchValue + "\". Error:\"" + exception.Message + "\"");
            }
            catch (ExternalOperationException)
            {
                // The method's own ExternalOperationExceptions are rethrown as they are, so the
                // general handler below does not re-wrap them as ApplyDiscountError.
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure is logged and wrapped as ApplyDiscountError.
                PluginContext.Log.Error($"{exception}");
                throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.ApplyDiscountError,
                    exception);
            }
        }


        /// <summary>
        ///  «операция «валидация денег в платёжной системе»
        /// </summary>
        public LoyaltyHoldPaymentResponse HoldPaymentOperation(LoyaltyHoldPaymentRequest loyaltyHoldPaymentRequest)
        {
            // Only UserDefinedException is caught here. Every other exception, including the
            // ExternalOperationExceptions thrown below, propagates unchanged.
            try
            {
                // The requested sum arrives in hundredths and is cut to whole units. For example,
                // 1250 becomes 12.5 and then 12, and any sum below 100 becomes 0.
                int sumIn = (int)(loyaltyHoldPaymentRequest.PaymentSum / 100m);

                var order = PluginContext.Operations.TryGetOrderById(loyaltyHoldPaymentRequest.OrderId);
                if (order == null)
                    throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.ApplyDiscountError,
                    $"Cannot get order by id: {loyaltyHoldPaymentRequest.OrderId}");

                // Like HoldAuthOperation, this requires the record created by
                // IdentifyGuestOperation.
                if (!_customDataService.TryGet(order.Id, out var customData))
                {
                    throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.ApplyDiscountError,
                     $"Order #{order.Number} not contains identify external data!");
                }

                if (customData.BonusData == null)
                {
                    throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.ApplyDiscountError,
                        "Cannot deserialize order external data to type BonusData");
                }

                _log.Info($"Trying to add payment item with sum {sumIn} to order #{order.Number} ({order.Id})");

                if (PaymentProcessor.PaymentType == null)
                {
                    throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.ApplyDiscountError,
                        "Payment type for BRIRARIA MELSAVEL Loyalty not found.");
                }

                // Any existing plugin payment item, matched by type id, is deleted first, so
                // repeating the hold replaces the amount instead of adding a second item.
                var paymentItem = order.Payments.FirstOrDefault(p => p.Type.Id == PaymentProcessor.PaymentType.Id);
                if (paymentItem != null)
                {
                    PluginContext.Operations.DeleteExternalPaymentItem(paymentItem, order, _credentials);
                    // The order is fetched again after each change so that later steps work on the
                    // order as it now stands.
                    order = PluginContext.Operations.GetOrderById(order.Id);
                }

                // With a sum of zero no item is added, so the hold only clears the previous
                // payment. The int is compared with decimal.Zero through implicit conversion.
                if (sumIn > decimal.Zero)
                {
                    // Adds the external payment item for the whole-unit sum, with the plugin's
                    // payment type and the stored credentials.
                    PluginContext.Operations.AddExternalPaymentItem(sumIn, false, null, null, PaymentProcessor.PaymentType, order, _credentials);
                    order = PluginContext.Operations.GetOrderById(order.Id);
                }

                // PointsToWriteOff and WriteOffBonuses both hold the held amount. They are stored
                // right after the payment item changes, so a failed lookup below leaves them in
                // step with the order. CancelPaymentOperation sets both back to zero.
                customData.BonusData.PointsToWriteOff = sumIn;
                customData.WriteOffBonuses = sumIn;
                _customDataService.AddOrUpdate(customData);

                // The order data is rebuilt from the reloaded order, so the following lookup sees
                // the payment that was just changed.
                var orderData = _clientSearchHelper.CreateOrderData(order);
                // The guest is looked up again with the stored search type and value, following
                // the same rule as in HoldAuthOperation.
                var bonusInfo = customData.BonusData.ClientSearchData.SearchType != ClientSearch.ByPhoneNumber ?
                        _webClientService.GetClientInfoByCode(customData.BonusData.ClientSearchData.SearchValue, orderData.InitialResultSum, orderData.IgnorableProductsSum, false) ?? throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.InvalidCard, "No guests found by " + customData.BonusData.ClientSearchData.SearchValue + ".") :
                        _webClientService.GetClientInfoByPhone(customData.BonusData.ClientSearchData.SearchValue, orderData.InitialResultSum, orderData.IgnorableProductsSum);

                customData.ClientInfo = bonusInfo;
                customData.OrderData = orderData;

                // This is the second save, and it adds the refreshed client info and order data to
                // the write-off stored above.
                _customDataService.AddOrUpdate(customData);

                // ApprovedSum goes back to hundredths from the truncated value. A request of 1250
                // is approved as 1200. The PaymentSystemKey is echoed from the request.
                return new LoyaltyHoldPaymentResponse
                {
                    PaymentSystemKey = loyaltyHoldPaymentRequest.PaymentSystemKey,
                    ApprovedSum = sumIn * 100,
                    Receipt = null,
                    AdditionalInfo = new AdditionalInfo { OrderId = order.Id },
                    Messages = new List<Message>()
                };
            }
            catch (UserDefinedException exception)
            {
                // Like the handler in HoldAuthOperation, this reads the stored search value again
                // to build the InvalidCard message.
                IOrder order = PluginContext.Operations.TryGetOrderById(loyaltyHoldPaymentRequest.OrderId);
                _customDataService.TryGet(order.Id, out var customData);
                throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.InvalidCard,
                    "No guests found by identifier \"" + customData.BonusData.ClientSearchData.SearchValue + "\". Error:\"" + exception.Message + "\"");
            }
        }



        /// <summary>
        /// операция «отмена платежа». 
        /// На вход поступает хэш холдирования, который будет отменён.
        /// Возвращается статус и сообщение (например, что не получилось отменить).
        /// </summary>
        public LoyaltyCancelPaymentResponse CancelPaymentOperation(LoyaltyCancelPaymentRequest loyaltyCancelPaymentRequest)
        {
            // There is no try/catch here, so any exception from the host API or the services
            // reaches the caller as it is.
            var order = PluginContext.Operations.TryGetOrderById(loyaltyCancelPaymentRequest.OrderId);

            if (order == null)
                throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.ApplyDiscountError,
                     $"Cannot get order by id: {loyaltyCancelPaymentRequest.OrderId}");


            // A record must exist to be reset. A missing one ends the cancel with
            // ApplyDiscountError.
            if (!_customDataService.TryGet(order.Id, out var customData))
            {
                throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.ApplyDiscountError,
                 $"Order #{order.Number} not contains identify external data!");
            }

            // Without a configured PaymentType there is no payment item to remove. The plugin's
            // payment item is removed before the stored write-off is reset to zero.
            var paymentItem = order.Payments.FirstOrDefault(p => p.Type.Id == PaymentProcessor.PaymentType?.Id);
            // The order is fetched again after the deletion so that the order data built below
            // leaves out the removed payment.
            if (paymentItem != null)
            {
                PluginContext.Operations.DeleteExternalPaymentItem(paymentItem, order, _credentials);
                order = PluginContext.Operations.GetOrderById(order.Id);
            }

            // This undoes HoldPaymentOperation by zeroing both stored write-off values.
            customData.BonusData.PointsToWriteOff = decimal.Zero;
            customData.WriteOffBonuses = decimal.Zero;
            // The order data is refreshed from the current order so that the stored sums match it.
            customData.OrderData = _clientSearchHelper.CreateOrderData(order);

            _customDataService.AddOrUpdate(customData);


            // Status is always "OK" once the method gets this far. The TransactionId echoes the
            // HoldPaymentResponse value from the request.
            return new LoyaltyCancelPaymentResponse
            {
                Status = "OK",
                Messages = new List<Message>(),
                TransactionId = loyaltyCancelPaymentRequest.HoldPaymentResponse,
            };
        }


        /// <summary>
        /// Обработка «идентификации по ЕЗ», то есть авторизация в по номеру телефона, 
        /// штрих коду или коду карты.
        /// Идентификация по домашнему телефону пропускает этап ввода кода, всё остальное так же.
        /// </summary>
        public LoyaltyIdentifyGuestResponse IdentifyGuestOperation(LoyaltyIdentifyGuestRequest loyaltyIdentifyGuestRequest)
        {
            // Only UserDefinedException is translated into an InvalidCard error. Other exceptions
            // leave the method unchanged.
            try
            {
                // This is the same identifier type rule as in CheckGuestOperation.
                if (loyaltyIdentifyGuestRequest.IdentifierType != IdentifierType.Phone &&
                    loyaltyIdentifyGuestRequest.IdentifierType != IdentifierType.Code)
                {
                    throw new ArgumentException("Loyalty identifier type must be phone or code!");
                }

                var orderId = loyaltyIdentifyGuestRequest.OrderId;
                // GetOrderById is used, so an unknown order id fails in the host API and is not
                // reported as ApplyDiscountError.
                var order = PluginContext.Operations.GetOrderById(orderId);

                var bonusIdentifier = loyaltyIdentifyGuestRequest.IdentifierType == IdentifierType.Phone
                    ? _clientSearchHelper.GetFormattedPhoneNumber(loyaltyIdentifyGuestRequest.Identifier)
                    : _clientSearchHelper.GetFormatedCode(loyaltyIdentifyGuestRequest.Identifier);

                var orderData = _clientSearchHelper.CreateOrderData(order);

                // Unlike CheckGuestOperation, the code lookup here passes true. A null code result
                // becomes InvalidCard, and the phone result is used as returned.
                var bonusInfo = loyaltyIdentifyGuestRequest.IdentifierType == IdentifierType.Phone
                    ? _webClientService.GetClientInfoByPhone(bonusIdentifier, orderData.InitialResultSum, orderData.IgnorableProductsSum)
                    : _webClientService.GetClientInfoByCode(bonusIdentifier, orderData.InitialResultSum, orderData.IgnorableProductsSum, true)
                      ?? throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.InvalidCard,
                       $"No guests found by {bonusIdentifier}.");

                // For a phone, the already formatted number is passed through the formatter again.
                // For a code, bonusInfo.Code from the service is stored instead of the typed
                // identifier, so later lookups in the hold operations use that code.
                var clientSearchData = loyaltyIdentifyGuestRequest.IdentifierType == IdentifierType.Phone 
                    ? new ClientSearchData(ClientSearch.ByPhoneNumber, _clientSearchHelper.GetFormattedPhoneNumber(bonusIdentifier))
                    : new ClientSearchData(ClientSearch.ByCode, bonusInfo.Code);

                // The write-off starts at zero. AvailablePointsToWriteOff is zero when the lookup
                // returns no Purchase.
                var bonusData = new BonusData
                {
                    AvailablePointsToWriteOff = bonusInfo.Purchase?.MaxPoints ?? decimal.Zero,
                    Balance = bonusInfo.User.Participant.Points,
                    ClientName = bonusInfo.User.DisplayName,
                    ClientSearchData = clientSearchData,
                    DiscountAmount = decimal.Zero,
                    PointsToWriteOff = decimal.Zero,
                };

                // This record is the state that every later operation on the order reads. It is
                // saved with AddOrUpdate, the same call the hold operations use.
                var customData = new CustomData
                {
                    OrderId = orderId,
                    OrderNumber = order.Number,
                    BonusData = bonusData,
                    ClientInfo = bonusInfo,
                    OrderData = orderData,
                    WriteOffBonuses = decimal.Zero,
                    SentTransaction = null
                };

                _customDataService.AddOrUpdate(customData);

                // This is the customer profile from the lookup, returned to the host.
                return new LoyaltyIdentifyGuestResponse
                {
                    CustomerId = bonusInfo.User.Uid.ToString(),
                    CustomerName = bonusInfo.User.DisplayName,
                    CustomerPhone = bonusInfo.User.Phone,
                    CustomerEmail = bonusInfo.User.Email,
                    WalletToReturn = new WalletToReturn
                    {
                        Balance = (int)bonusInfo.User.Participant.Points,
                        Id = Guid.NewGuid(),
                        Name = bonusInfo.User.DisplayName,
                        Type = "BONUS"
                    },
                    PointsEnabled = (bonusInfo.Purchase?.MaxPoints ?? decimal.Zero) > decimal.Zero,
                    LockCode = "",
                    Verified = true,
                    Messages = new List<Message>()
                };
            }
            catch (UserDefinedException exception)
            {
                // The message quotes the raw identifier from the request.
                throw new ExternalOperationException((short)ExternalOperationException.WellKnownErrors.InvalidCard,
                    "No guests found by identifier \"" + loyaltyIdentifyGuestRequest.Identifier + "\". Error:\"" + exception.Message + "\"");
            }
        }


        /// <summary>
        /// Первая операция, вызываемая по ф-ии «Загрузить плагины» НЕГЕТЕ 
        /// в запросе - версия плагина
        /// </summary>
        public InitializeExternalPluginResponse InitializeExternalPluginOperation(InitializeExternalPluginRequest initializeExternalPluginRequest)
        {
            // The version reported back is the version of the assembly that contains
            // MelsavelLoyaltyPlugin.
            var assemblyVersion = Assembly.GetAssembly(typeof(MelsavelLoyaltyPlugin)).GetName();

            // Compatibility is the comparison of the two versions sent in the request.
            bool compatibility = initializeExternalPluginRequest.KioskPluginVersion >= initializeExternalPluginRequest.MinimalSupportedKioskPluginVersion;

            if (!compatibility)
            {
                // An incompatible version shuts the plugin down with both versions in the message.
                // The response below is still built and returned with Compatible false.
                PluginContext.Shutdown($"Unsupported kiosk plugin version. Current version: {initializeExternalPluginRequest.KioskPluginVersion}, min version: {initializeExternalPluginRequest.MinimalSupportedKioskPluginVersion}");
            }

            // The version reported back is the assembly version read above.
            return new InitializeExternalPluginResponse()
            {
                Compatible = compatibility,
                ExternalPluginVersion = $"{assemblyVersion.Version}"
            };
        }

        /// <summary>
        /// При введении чека происходит поиск подарков на основании этих данных
        /// Эта операция – предварительный запрос (сразу после отмены/подтверждения за весь заказ)
        /// </summary>
        public LoyaltyAddCouponResponse AddCouponOperation(LoyaltyAddCouponRequest loyaltyAddCouponRequest)
        {
            // No coupon is processed. The response always carries empty gift and info lists.
            return new LoyaltyAddCouponResponse
            {
                Gifts = new List<KioskGift>(),
                AdditionalInfo = new List<AdditionalInfoViewModel>()
            };
        }

        /// <summary>
        /// Запрос на выполнение акций in-out
        /// </summary>
        public LoyaltyApplyDiscountsAndGiftedProductsResponse ApplyDiscountsAndGiftedProductsOperation(
            LoyaltyApplyDiscountsAndGiftedProductsRequest loyaltyApplyDiscountsAndGiftedProductsRequest)
        {
            // No discounts or gifted products are ever applied. All three lists come back empty.
            return new LoyaltyApplyDiscountsAndGiftedProductsResponse
            {
                Discounts = new List<Discount>(),
                GiftedProducts = new List<GiftedProduct>(),
                Messages = new List<Message>()
            };
        }

        /// <summary>
        /// операция «otify a client»
        /// при любых изменениях в заказе, напримтер, на холлах - после всех операций с заказом
        /// черновое - на холл
        /// финальное - при закрытии заказа
        /// </summary>
        public LoyaltyOrderChangedResponse OrderChangedOperation(LoyaltyOrderChangedRequest loyaltyOrderChangedRequest)
        {
            // Order changes are not handled, and the host receives null.
            return null;
        }

        /// <summary>
        /// Guest registration is not handled, and the method returns null.
        /// </summary>
        public LoyaltyRegisterGuestResponse RegisterGuestOperation(LoyaltyRegisterGuestRequest loyaltyRegisterGuestRequest)
        {
            return null;
        }

        /// <summary>
        /// Просьба вывести форму кода
        /// </summary>
        public LoyaltyRequestCodeResponse RequestCodeOperation(LoyaltyRequestCodeRequest loyaltyRequestCodeRequest)
        {
            // No code form is produced, and the method returns null.
            return null;
        }

        /// <summary>
        /// Code verification is not handled, and the method returns null, which fits
        /// IdentifyGuestOperation already returning Verified true.
        /// </summary>
        public LoyaltyVerifyCodeResponse VerifyCodeOperation(LoyaltyVerifyCodeRequest loyaltyVerifyCodeRequest)
        {
            return null;
        }
    }
}
