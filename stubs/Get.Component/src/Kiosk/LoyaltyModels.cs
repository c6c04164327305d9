// Stand-in for the maker's component (Get.Component): written from this project's own calls.
using System;
using System.Collections.Generic;
using Get.Component.KioskExternalOperations.Models.Common;
using Get.Component.KioskExternalOperations.Models.Common.DTOs;
using Get.Component.KioskExternalOperations.Models.Loyalty.DTOs;

namespace Get.Component.KioskExternalOperations.Models.Loyalty.DTOs
{
    public class WalletToReturn
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int Balance { get; set; }
    }

    public class KioskGift
    {
        public Guid ProductId { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
    }

    public class Discount
    {
        public Guid DiscountTypeId { get; set; }
        public string Name { get; set; }
        public decimal Sum { get; set; }
    }

    public class GiftedProduct
    {
        public Guid ProductId { get; set; }
        public decimal Amount { get; set; }
        public decimal Price { get; set; }
    }
}

namespace Get.Component.KioskExternalOperations.Models.Loyalty.Requests
{
    public class LoyaltyCheckGuestRequest : KioskGuestRequest
    {
    }

    public class LoyaltyIdentifyGuestRequest : KioskGuestRequest
    {
    }

    public class LoyaltyRegisterGuestRequest : KioskGuestRequest
    {
        public string Name { get; set; }
    }

    public class LoyaltyRequestCodeRequest : KioskGuestRequest
    {
    }

    public class LoyaltyVerifyCodeRequest : KioskGuestRequest
    {
        public string Code { get; set; }
    }

    public class LoyaltyCheckOutRequest : KioskOrderRequest
    {
    }

    public class LoyaltyHoldAuthRequest : KioskOrderRequest
    {
    }

    public class LoyaltyHoldPaymentRequest : KioskOrderRequest
    {
        public string PaymentSystemKey { get; set; }
        public int PaymentSum { get; set; }
    }

    public class LoyaltyCancelPaymentRequest : KioskOrderRequest
    {
        public string PaymentSystemKey { get; set; }
        public string HoldPaymentResponse { get; set; }
    }

    public class LoyaltyAddCouponRequest : KioskOrderRequest
    {
        public string CouponCode { get; set; }
    }

    public class LoyaltyApplyDiscountsAndGiftedProductsRequest : KioskOrderRequest
    {
    }

    public class LoyaltyOrderChangedRequest : KioskOrderRequest
    {
        public bool IsFinal { get; set; }
    }
}

namespace Get.Component.KioskExternalOperations.Models.Loyalty.Responses
{
    public class LoyaltyCheckGuestResponse : KioskResponse
    {
        public bool AuthRequiresVerification { get; set; }
    }

    public class LoyaltyIdentifyGuestResponse : KioskResponse
    {
        public string CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }
        public string CustomerEmail { get; set; }
        public WalletToReturn WalletToReturn { get; set; }
        public bool PointsEnabled { get; set; }
        public string LockCode { get; set; }
        public bool Verified { get; set; }
    }

    public class LoyaltyRegisterGuestResponse : KioskResponse
    {
        public string CustomerId { get; set; }
    }

    public class LoyaltyRequestCodeResponse : KioskResponse
    {
        public int CodeLength { get; set; }
    }

    public class LoyaltyVerifyCodeResponse : KioskResponse
    {
        public bool Verified { get; set; }
    }

    public class LoyaltyCheckOutResponse : KioskResponse
    {
    }

    public class LoyaltyHoldAuthResponse : KioskResponse
    {
        public Guid PaymentTypeId { get; set; }
        public string PaymentSystemKey { get; set; }
        public string ExtPaymentValidate { get; set; }
        public int MaxSum { get; set; }
        public int Points { get; set; }
        public int PointsEquiv { get; set; }
    }

    public class LoyaltyHoldPaymentResponse : KioskResponse
    {
        public string PaymentSystemKey { get; set; }
        public int ApprovedSum { get; set; }
        public string Receipt { get; set; }
        public AdditionalInfo AdditionalInfo { get; set; }
    }

    public class LoyaltyCancelPaymentResponse : KioskResponse
    {
        public string Status { get; set; }
        public string TransactionId { get; set; }
    }

    public class LoyaltyAddCouponResponse
    {
        public List<KioskGift> Gifts { get; set; } = new List<KioskGift>();
        public List<AdditionalInfoViewModel> AdditionalInfo { get; set; } = new List<AdditionalInfoViewModel>();
    }

    public class LoyaltyApplyDiscountsAndGiftedProductsResponse : KioskResponse
    {
        public List<Discount> Discounts { get; set; } = new List<Discount>();
        public List<GiftedProduct> GiftedProducts { get; set; } = new List<GiftedProduct>();
    }

    public class LoyaltyOrderChangedResponse : KioskResponse
    {
    }
}
