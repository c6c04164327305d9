namespace Data.DTO.BonusSystemService
{
    /// <summary>
    /// Total is computed, never stored. It is PointsToWriteOff plus DiscountAmount, for example 120
    /// points plus a 30 discount gives 150. Neither part is checked against
    /// AvailablePointsToWriteOff or Balance here, so callers must keep PointsToWriteOff within the
    /// available amount.
    /// </summary>
    public class BonusData
    {
        /// <summary>
        /// Данные для поиска клиента в бонусной системе.
        /// </summary>
        public ClientSearchData ClientSearchData { get; set; }

        /// <summary>
        /// Имя клиента в бонусной системе.
        /// </summary>
        public string ClientName { get; set; }

        /// <summary>
        /// Доступное к списанию количество бонусов в бонусной системе.
        /// </summary>
        public decimal AvailablePointsToWriteOff { get; set; }

        /// <summary>
        /// Списываемое количество бонусов в бонусной системе.
        /// </summary>
        public decimal PointsToWriteOff { get; set; }

        /// <summary>
        /// Сумма скидки.
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// Оплачено бонусами/сертификатами.
        /// </summary>
        public decimal Total => PointsToWriteOff + DiscountAmount;

        /// <summary>
        /// Текущий баланс в бонусной системе.
        /// </summary>
        public decimal Balance { get; set; }
    }
}
