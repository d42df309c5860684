/*
 * Wraps a chosen ContentType in read-only event arguments and declares two handler delegate
 * signatures for content selection and movement.
 */
using System;

namespace Ixbeto.DORVIZA
{
    public class ContentTypeSelectedEventArgs : EventArgs
    {
        private ContentType _docType;

        public ContentTypeSelectedEventArgs(ContentType docType)
        {
            _docType = docType;
        }

        public ContentType DocumentType
        {
            get { return _docType; }
        }
    }

    /// <summary>
    /// Unlike the move handler, this signature passes no sender, only the event arguments.
    /// </summary>
    public delegate void ContentTypeSelectedEventHandler(ContentTypeSelectedEventArgs e);

    public delegate void ContentMoveEventHandler(object sender, ContentMoveEventArgs e);
}
