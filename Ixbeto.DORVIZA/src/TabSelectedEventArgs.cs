using System;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Summary description for TabSelectedEventArgs.
	/// </summary>
	public class TabSelectedEventArgs:EventArgs
	{
		#region Private Variables

		private int _documentID;
		private int _tabID;
		#endregion
		/// <summary>
		/// Creates a new instance of the TabSelectedEventArgs class with the given documentID and tabID.
		/// </summary>
		public TabSelectedEventArgs(int documentID, int tabID)
		{
			this._documentID = documentID;
			this._tabID = tabID;
		}

		#region Properties
		public int DocumentID
		{
			get
			{
				return _documentID;
			}
		}
		public int TabID
		{
			get
			{
				return _tabID;
			}
		}
		#endregion

	}
}
