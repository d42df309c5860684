using System;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// This class derives from the standard eventargs class
	/// It provides objects with the Status message and Percent Complete 
	/// Progress
	/// </summary>
	public class PageProcessedEventArgs : EventArgs
	{
		/// <summary>
		/// Percent is a double with no range check here.
		/// </summary>
		private double _percent;
		private string _status = string.Empty;

		/// <summary>
		/// constructor for this object. Nothing special            
		/// </summary>
		public PageProcessedEventArgs() : base()
		{
		}

		/// <summary>
		/// Value to hold percent complete status
		/// </summary>
		public double Percent
		{
			get{ return _percent;}
			set
			{
				// A value of -1 is ignored, keeping the previous percent; callers can pass -1 to
				// update only Status.
				if(value != -1)
				{
					_percent = value;
				}
			}
		}

		public string Status
		{
			get{ return _status;}
			set{ _status = value;}
		}
	}
}
