namespace Data.DTO.WebApi.BonusSystem
{
    /// <summary>
    /// Body of a refund: the whole operation is refunded, so it carries nothing.
    /// </summary>
    public class TransactionRefund
    {
    }
}
