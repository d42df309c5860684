using System;

namespace Ixbeto.DORVIZA.Config
{
#region Delegate
    /// <summary>
    /// The delegate used to back up or restore the data in a separate thread.
    /// </summary>
    public delegate void BackupAsyncDelegate();
#endregion
}
