/*
 * Carries a unit of measure, a price, and an optional minimum quantity and step for one item.
 */
using Data.DTO.Enums;

namespace Data.DTO.NomenclatureSendingService
{
    public class SingleEntityParams
    {
        public Measurement MeasurementType { get; set; }

        public decimal? MinQuantity { get; set; }

        public decimal? Increment { get; set; }

        public decimal Price { get; set; }
    }
}
