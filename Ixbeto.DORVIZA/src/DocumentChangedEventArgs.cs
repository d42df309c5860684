/*
 * Event data holding one Document. It is passed in at construction and can be replaced later
 * through the Document property.
 */
using System;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Summary description for DocumentChangedEventArgs.
	/// </summary>
	public class DocumentChangedEventArgs : EventArgs
	{
		private Document _document;

		public DocumentChangedEventArgs( Document document )
		{
			this._document = document;
		}

		public Document Document
		{
			get
			{
				return this._document;
			}
			set
			{
				this._document = value;
			}
		}
	}
}
