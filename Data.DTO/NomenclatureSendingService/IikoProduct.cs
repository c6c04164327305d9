/*
 * Describes one product, tied to a group by ParentId, with a measurement text and an out-of-stock
 * flag.
 */
using System;

namespace Data.DTO.NomenclatureSendingService
{
    public class IikoProduct
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Unlike a group's parent id this one is not nullable, so if it is unset it reads as
        /// Guid.Empty.
        /// </summary>
        public Guid ParentId { get; set; }

        public string MeasurementDescription { get; set; }

        public bool OutOfStock { get; set; }
    }
}
