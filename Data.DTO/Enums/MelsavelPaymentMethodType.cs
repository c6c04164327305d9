/*
 * Lists four payment method kinds: cloud payments, custom, cash and manual.
 */
namespace Data.DTO.Enums
{
    public enum MelsavelPaymentMethodType
    {
        CLOUD_PAYMENTS,
        CUSTOM,
        CASH,
        MANUAL
    }
}
