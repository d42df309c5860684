using System;

namespace Ixbeto.DORVIZA.Config
{
#region Delegate
    /// <summary>
    /// Use this delegate to receive notification when an invalid backup causes
    /// a restore failure.
    /// </summary>
    public delegate void BackupErrorHandler(object sender, InvalidBackupException e);
#endregion
}
