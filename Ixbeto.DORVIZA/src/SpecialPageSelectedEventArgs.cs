using System;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Summary description for SpecialPageSelectedEventArgs.
	/// </summary>
	public class SpecialPageSelectedEventArgs:EventArgs
	{
		#region Private Variables

		private SpecialPage _special;
		#endregion


		#region Constructor
		/// <summary>
		/// Creates a new instance of the SpecialPageSelectedEventArgs class with the given documentID.
		/// </summary>
		public SpecialPageSelectedEventArgs(SpecialPage special)
		{
			this._special = special;
		}
		#endregion

		#region Properties
		public SpecialPage SpecialPageType
		{
			get
			{
				return _special;
			}
		}
		#endregion
	}
}
