/*
 * Tells orders to be delivered apart from orders the customer picks up.
 */
namespace Data.DTO.Enums
{
    public enum MelsavelDeliveryOrderType
    {
        DELIVERY,
        PICKUP
    }
}
