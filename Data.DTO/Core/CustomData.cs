using System;
using Data.DTO.BonusSystemService;
using Data.DTO.WebApi.BonusSystem;

namespace MELSAVEL.Data.DTO.Core
{
    /// <summary>
    /// What the plug-in keeps for an order in the host's custom data.
    /// </summary>
    public class CustomData
    {
        public Guid OrderId { get; set; }

        public int OrderNumber { get; set; }

        public BonusData BonusData { get; set; }

        public ClientInfo ClientInfo { get; set; }

        public OrderData OrderData { get; set; }

        public decimal WriteOffBonuses { get; set; }

        public SentTransactionData SentTransaction { get; set; }
    }
}
