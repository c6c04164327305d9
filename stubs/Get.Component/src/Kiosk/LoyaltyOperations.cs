// Stand-in for the maker's component (Get.Component): written from this project's own calls.
using System;
using Get.Component.KioskExternalOperations.Models.Common.Requests;
using Get.Component.KioskExternalOperations.Models.Common.Responses;
using Get.Component.KioskExternalOperations.Models.Loyalty.Requests;
using Get.Component.KioskExternalOperations.Models.Loyalty.Responses;

namespace Get.Component.KioskExternalOperations.Models.Loyalty
{
    /// <summary>
    /// The loyalty operations a kiosk can ask of a registered component.
    /// </summary>
    public interface ILoyaltyExternalOperationsProcessor
    {
        InitializeExternalPluginResponse InitializeExternalPluginOperation(InitializeExternalPluginRequest initializeExternalPluginRequest);
        LoyaltyCheckGuestResponse CheckGuestOperation(LoyaltyCheckGuestRequest loyaltyCheckGuestRequest);
        LoyaltyIdentifyGuestResponse IdentifyGuestOperation(LoyaltyIdentifyGuestRequest loyaltyIdentifyGuestRequest);
        LoyaltyRegisterGuestResponse RegisterGuestOperation(LoyaltyRegisterGuestRequest loyaltyRegisterGuestRequest);
        LoyaltyRequestCodeResponse RequestCodeOperation(LoyaltyRequestCodeRequest loyaltyRequestCodeRequest);
        LoyaltyVerifyCodeResponse VerifyCodeOperation(LoyaltyVerifyCodeRequest loyaltyVerifyCodeRequest);
        LoyaltyCheckOutResponse CheckoutGuestOperation(LoyaltyCheckOutRequest loyaltyCheckOutRequest);
        LoyaltyHoldAuthResponse HoldAuthOperation(LoyaltyHoldAuthRequest loyaltyHoldAuthRequest);
        LoyaltyHoldPaymentResponse HoldPaymentOperation(LoyaltyHoldPaymentRequest loyaltyHoldPaymentRequest);
        LoyaltyCancelPaymentResponse CancelPaymentOperation(LoyaltyCancelPaymentRequest loyaltyCancelPaymentRequest);
        LoyaltyAddCouponResponse AddCouponOperation(LoyaltyAddCouponRequest loyaltyAddCouponRequest);
        LoyaltyApplyDiscountsAndGiftedProductsResponse ApplyDiscountsAndGiftedProductsOperation(
            LoyaltyApplyDiscountsAndGiftedProductsRequest loyaltyApplyDiscountsAndGiftedProductsRequest);
        LoyaltyOrderChangedResponse OrderChangedOperation(LoyaltyOrderChangedRequest loyaltyOrderChangedRequest);
    }

    /// <summary>
    /// A loyalty component as handed to the kiosk: the processor that serves its operations.
    /// </summary>
    public class LoyaltyExternalOperations
    {
        public LoyaltyExternalOperations(ILoyaltyExternalOperationsProcessor processor)
        {
            Processor = processor ?? throw new ArgumentNullException(nameof(processor));
        }

        public ILoyaltyExternalOperationsProcessor Processor { get; }
    }
}
