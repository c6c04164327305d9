/*
 * Holds an order's initial sum and the part of it that is ignored, and derives the remainder.
 */
namespace Data.DTO.BonusSystemService
{
    public class OrderData
    {
        public decimal IgnorableProductsSum { get; set; }

        public decimal InitialResultSum { get; set; }

        /// <summary>
        /// Recomputed on each read; for example, 1000 and 150 give 850.
        /// </summary>
        public decimal ResultSumExcludeIgnorableProductsSum => InitialResultSum - IgnorableProductsSum;
    }
}
