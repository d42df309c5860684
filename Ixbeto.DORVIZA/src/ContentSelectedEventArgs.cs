using System;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Summary description for ContentSelectedEventArgs.
	/// </summary>
	public class ContentSelectedEventArgs : EventArgs
	{
		#region Private Variables

			/// <summary>
			/// The selected content and an optional anchor within it.
			/// </summary>
			DocumentBase _content;
			/// <summary>
			/// The anchor defaults to empty, never null, when the one-argument constructor is used.
			/// </summary>
			string _anchor ="";

		#endregion

		#region Constructor
		/// <summary>
		/// Creates a new instance of the ContentSelectedEventArgs class with the given content.
		/// </summary>
		public ContentSelectedEventArgs(DocumentBase content)
		{
			_content = content;
		}

		/// <summary>
		/// Creates a new instance of the ContentSelectedEventArgs class with the given content and anchor.
		/// </summary>
		public ContentSelectedEventArgs(DocumentBase content, string anchor) : this(content)
		{
			_anchor = anchor;
		}

		#endregion

		#region Methods
			public DocumentBase Content
			{
				get
				{
					return _content;
				}
				set
				{
					_content = value;
				}
			}

			public string Anchor
			{
				get{return _anchor;}
			}
		#endregion

	}
}
