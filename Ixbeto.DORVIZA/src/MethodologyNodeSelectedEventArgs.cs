/*
 * Event data holding one methodology ID, set at construction and changeable through MethID.
 */
using System;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Summary description for MethodologyNodeSelectedEventArgs.
	/// </summary>
	public class MethodologyNodeSelectedEventArgs : EventArgs
	{
		private int _methID;

		public MethodologyNodeSelectedEventArgs(int methID)
		{
			_methID = methID;
		}

		public int MethID
		{
			get{ return _methID;}
			set{ _methID = value;}
		}
	}
}
