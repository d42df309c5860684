namespace Ixbeto.DORVIZA.Config
{
    /// <summary>
    /// The delegate used to extract the files (image files) from a zip.
    /// </summary>
    public delegate void ExtractImagesAsyncDelegate(int[] pageIDs, string zipLocation, string extractLocation);
}
