/*
 * Event data naming a source and a destination document, plus a copy flag that the constructor
 * leaves at false. Every value can be replaced after construction.
 */
using System;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Summary description for ContentMoveEventArgs.
	/// </summary>
	public class ContentMoveEventArgs : EventArgs
	{
		#region Private Variables

			DocumentBase _srcDoc;
			DocumentBase _destDoc;
            /// <summary>
            /// This is not set by the constructor, so it stays false until DoCopy is assigned.
            /// </summary>
            bool _copy;
		#endregion

		#region Constructor
		/// <summary>
		/// Creates a new instance of the ContentMoveEventArgs class.
		/// </summary>
		public ContentMoveEventArgs(DocumentBase srcDoc, DocumentBase targetDoc)
		{
			_srcDoc = srcDoc;
			_destDoc = targetDoc;
		}

		#endregion

		#region Properties
			public DocumentBase SourceDoc
			{
				get
				{
					return _srcDoc;
				}
				set
				{
					_srcDoc = value;
				}
			}
			public DocumentBase DestinationDoc
			{
				get
				{
					return _destDoc;
				}
				set
				{
					_destDoc = value;
				}
			}

            public bool DoCopy
            {
                get { return _copy; }
                set { _copy = value; }
            }
		#endregion

	}
}
