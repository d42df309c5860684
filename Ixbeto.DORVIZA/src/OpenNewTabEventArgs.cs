using System;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Summary description for OpenNewTabEventArgs.
	/// </summary>
	public class OpenNewTabEventArgs:EventArgs
	{
		#region Private Variables

		private int _documentID;
		private bool	_openInForeground;
		#endregion

		/// <summary>
		/// Creates a new instance of the OpenNewTabEventArgs class with the given documentID.
		/// </summary>
		public OpenNewTabEventArgs(int documentID, bool openInForeground)
		{
			this._documentID = documentID;
			this._openInForeground = openInForeground;
		}

		

		#region Properties
		public int DocumentID
		{
			get
			{
				return _documentID;
			}
		}
		public bool OpenInForeground
		{
			get
			{
				return this._openInForeground;
			}
		}
		#endregion

	}
}
