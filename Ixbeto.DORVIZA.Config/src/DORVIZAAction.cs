namespace Ixbeto.DORVIZA.Config
{
    /// <summary>
    /// The possible actions of DORVIZA where update check is required at launch.
    /// </summary>
    public enum DORVIZAAction
    {
        /// <summary>
        /// Exporting.
        /// </summary>
        Export = 0,
        
        /// <summary>
        /// Printing.
        /// </summary>
        Print = 1,
        
        /// <summary>
        /// Backing up the data.
        /// </summary>
        Backup = 2,
        
        /// <summary>
        /// Restoring from a backup.
        /// </summary>
        Restore = 3,
        
        /// <summary>
        /// Exporting the methodology.
        /// </summary>
        ExportMethodology = 4,
        
        /// <summary>
        /// Importing the methodology.
        /// </summary>
        ImportMethodology = 5,
        
        /// <summary>
        /// Editing.
        /// </summary>
        Edit = 6,

        /// <summary>
        /// Exporting more than a trial allows.
        /// </summary>
        EXCEED_EXPORT = 7
    }
}
