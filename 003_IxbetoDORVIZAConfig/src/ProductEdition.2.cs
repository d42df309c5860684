namespace Ixbeto.DORVIZA.Config
{
    /// <summary>
    /// Enumerates all the possible release editions of the product.
    /// </summary>
    public enum ProductEdition
    {
        /// <summary>
        /// Sentinel below zero, so Educational takes 0 and later editions count upward.
        /// </summary>
        Unknown = -1,
        Educational,
        Standard,
        Professional,
        Enterprise
    }
}
