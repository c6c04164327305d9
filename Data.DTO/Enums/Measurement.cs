namespace Data.DTO.Enums
{
    /// <summary>
    /// Values follow declaration order, so PIECE is 0 and KILOGRAM is 6. Add new units only at the
    /// end, or stored numbers shift.
    /// </summary>
    public enum Measurement
    {
        /// <summary>
        /// шт
        /// </summary>
        PIECE,

        /// <summary>
        /// см
        /// </summary>
        CENTIMETRE,

        /// <summary>
        /// м
        /// </summary>
        METRE,

        /// <summary>
        /// мл
        /// </summary>
        MILLILITRE,

        /// <summary>
        /// л
        /// </summary>
        LITRE,

        /// <summary>
        /// г
        /// </summary>
        GRAM,

        /// <summary>
        /// кг
        /// </summary>
        KILOGRAM
    }
}
