namespace Ixbeto.DORVIZA.Config
{
    /// <summary>
    /// The delegate used to restore one entry.
    /// </summary>
    public delegate string RestoreOneEntryAsyncDelegate(string entryName);
}
