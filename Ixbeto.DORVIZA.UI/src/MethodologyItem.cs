using System;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// A methodology as an entry of a list or combo box, shown by name and valued by ID.
	/// </summary>
	public class MethodologyItem
	{
		private Methodology _methodology;

		public MethodologyItem(Methodology methodology)
		{
			_methodology = methodology;
		}

		public Methodology Methodology
		{
			get { return _methodology; }
		}

		public string Name
		{
			get { return _methodology.Name; }
		}

		public int ID
		{
			get { return _methodology.ID; }
		}

		public override string ToString()
		{
			return Name;
		}
	}

	public delegate void MethodologyChangedEventHandler(object sender, MethodologyChangedEventArgs args);

	/// <summary>
	/// Names the methodology that was created or changed.
	/// </summary>
	public class MethodologyChangedEventArgs : EventArgs
	{
		private Methodology _methodology;

		public MethodologyChangedEventArgs(Methodology methodology)
		{
			_methodology = methodology;
		}

		public Methodology Methodology
		{
			get { return _methodology; }
		}
	}
}
