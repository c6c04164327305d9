/*
 * Describes a group with its own id, an optional parent group id, and the products it holds.
 */
using System;
using System.Collections.Generic;

namespace Data.DTO.NomenclatureSendingService
{
    public class IikoGroup
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public Guid? ParentId { get; set; }

        public List<IikoProduct> Products { get; set; }
    }
}
