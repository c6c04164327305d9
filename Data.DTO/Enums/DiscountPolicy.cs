/*
 * Names two policy options: applying a discount or charging scores.
 */
namespace Data.DTO.Enums
{
    public enum DiscountPolicy
    {
        APPLY_DISCOUNT,
        CHARGE_SCORES
    }
}
