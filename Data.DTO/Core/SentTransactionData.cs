using System;

namespace MELSAVEL.Data.DTO.Core
{
    /// <summary>
    /// The service's operation id of a sent transaction, tied to the order it was sent for.
    /// </summary>
    public class SentTransactionData
    {
        public long TransactionId { get; set; }

        public Guid OrderId { get; set; }

        public int OrderNumber { get; set; }
    }
}
