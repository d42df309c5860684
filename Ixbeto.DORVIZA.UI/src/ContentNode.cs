/*
 * Tree node that carries a document, an optional methodology and a node type, so a selected node
 * leads back to the data behind it. Its text comes from the document name, or from the
 * methodology's long name when built for a methodology.
 */
namespace Ixbeto.DORVIZA.UI
{
	using System;
	using System.Windows.Forms;

	using Ixbeto.DORVIZA;
	using Ixbeto.DORVIZA.Data;

	/// <summary>
	/// Derived from TreeView Node
	/// </summary>
	[Serializable()]
	public class ContentNode : TreeNode
	{
		private DocumentBase	_doc			= null;
		private Methodology		_m				= null;
		private NodeType		_nodeType		= NodeType.Content;

		public ContentNode()
		{}

		public ContentNode(DocumentBase doc)
			: base(doc.Name)
		{
			_doc = doc;
		}

        public int GetSinglePageImageIndex()
        {
            if (_doc.IsExportable)
                return 4;

            return 2;
        }

		public ContentNode(DocumentBase doc, NodeType nodeType)
			: base(doc.Name)
		{
			_doc			= doc;
			_nodeType		= nodeType;
		}

		/// <summary>
		/// Building from a methodology also fixes the node type to Methodology, whatever the
		/// document is.
		/// </summary>
		public ContentNode(DocumentBase doc, Methodology m)
			: base(m.LongName)
		{
			_doc			= doc;
			_nodeType		= NodeType.Methodology;
			_m				= m;
		}

		/// <summary>
		/// Get/Set Node Type
		/// </summary>
		public NodeType NodeContentType
		{
			get { return _nodeType; }
			set { _nodeType = value; }
		}

		/// <summary>
		/// Get/Set treeview node content (document)
		/// </summary>
		public DocumentBase NodeContent
		{
			get { return _doc; }
			set { _doc = value; }
		}

		/// <summary>
		/// Get/Set Methodology
		/// </summary>
		public Methodology NodeMethodology
		{
			get { return _m; }
			set { _m = value; }
		}

		/// <summary>
		/// The copied node shares the same document and methodology references as this one.
		/// </summary>
		public override object Clone()
		{
			object d = base.Clone ();
			ContentNode node = (ContentNode) d;
			node.NodeContent = _doc;
			node.NodeContentType = _nodeType;
			node.NodeMethodology = _m;

			return node;
		}
	}
}
