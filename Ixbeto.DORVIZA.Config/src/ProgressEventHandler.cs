using System;

namespace Ixbeto.DORVIZA.Config
{
#region Delegate
    /// <summary>
    /// Use this delegate to monitor the progress of the long operation.
    /// </summary>
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
#endregion
}
