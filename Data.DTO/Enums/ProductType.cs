namespace Data.DTO.Enums
{
    /// <summary>
    /// CATEGORY is 0 by declaration order. Reordering members changes the numbers of the other
    /// entries.
    /// </summary>
    public enum ProductType
    {
        CATEGORY,

        /// <summary>
        /// Товар
        /// </summary>
        ITEM,

        /// <summary>
        /// Товар с изменяемым количеством (весовой)
        /// </summary>
        VARYING_ITEM
    }
}
