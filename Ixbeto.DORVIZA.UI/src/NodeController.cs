namespace Ixbeto.DORVIZA.UI
{
	using System;
	using System.Windows.Forms;
	using System.Collections;

	using Ixbeto.DORVIZA;

	/// <summary>
	/// This is a process-wide cache of tree nodes and the selected node for each ContentType. It
	/// holds one methodology at a time: a call with a different methodology ID first empties the
	/// whole cache.
	/// </summary>
	public class NodeController
	{
		static ArrayList _nodeRegister			= null;
		static int _methodologyID				= -1;

		class NodeContentType
		{
			public ContentType		DocType;
			public TreeNode[]		Nodes;
			public TreeNode 		SelectedNode;
			public bool				IsLoaded;


			public NodeContentType()
			{
			}
		}

		/// <summary>
		/// The register starts empty. The ID -1 marks that no methodology has been recorded yet.
		/// </summary>
		static NodeController()
		{
			_nodeRegister	= null;
			_methodologyID	= -1;
			
			// Init Register
			_nodeRegister = new ArrayList();

			NodeContentType	content;
			string [] names = Enum.GetNames(typeof (ContentType));
            foreach (string name in names)
			{
				content					= new NodeContentType();
				content.DocType			= (ContentType)Enum.Parse(typeof(ContentType), name, false);
				content.Nodes			= null;
				content.IsLoaded		= false;
			}
		}

		/// <summary>
		/// Get the nodes for a given document type
		/// </summary>
		public static TreeNode [] GetNodes(ContentType docType, out TreeNode selected, int methodologyID)
		{
			// Only AddNodes stores a new methodology ID. Until it does, every call with that ID
			// clears the cache again and finds nothing.
			if (methodologyID != _methodologyID)
				Clear();

			NodeContentType	content = findForDocType(docType);
			if (content != null)
			{
				selected = content.SelectedNode;
				return content.Nodes;
			}

			// Both the nodes and the selection are null when nothing is cached for the type.
			selected = null;
			return null;
		}

		/// <summary>
		/// Clears the controller
		/// </summary>
		public static void Clear()
		{
			ArrayList.Synchronized(_nodeRegister).Clear();
		}

		/// <summary>
		/// Clears a single node for the given document type so that it must be reloaded
		/// </summary>
		public static void Clear(ContentType docType)
		{
			clearForDocType(docType);
		}

		/// <summary>
		/// Removes a node a single treenode from the collection
		/// </summary>
		public static void Remove(ContentNode node)
		{
			// The register holds an entry per type: a removed node is no longer its selection.
			foreach(NodeContentType c in ArrayList.Synchronized(_nodeRegister))
				if (c.SelectedNode == node)
					c.SelectedNode = null;
		}

		/// <summary>
		/// Checks to see if a content type is loaded
		/// </summary>
		public static bool IsLoaded(ContentType docType)
		{
			NodeContentType	content = findForDocType(docType);
			
			if (content == null)
				return(false);

			return(content.IsLoaded);
		}

        /// <summary>
        /// Reads the methodology ID from the document of the first cached node. Returns -1 when the
        /// type has no entry or no nodes.
        /// </summary>
        public static int GetCurrentMethIDForContentType(ContentType docType)
        {
            NodeContentType content = findForDocType(docType);
            if (content != null && content.Nodes.Length > 0)
            {
                ContentNode cn = content.Nodes[0] as ContentNode;
                return cn.NodeContent.MethodologyID;
            }

            return -1;
        }
		/// <summary>
		/// Puts nodes into the NodeController
		/// </summary>
		public static void AddNodes(ContentType	docType, TreeNode [] nodes, int methodologyID)
		{
			// The cache is cleared before the new ID is stored, so nodes from different
			// methodologies are never cached together.
			if (methodologyID != _methodologyID)
				Clear();

			_methodologyID = methodologyID;

			// Holding the lock keeps the lookup and the add as one step against other threads
			// taking the same lock.
			lock (_nodeRegister)
			{
				// seek this doc type
				NodeContentType	content = findForDocType(docType);
				if (content != null)
				{
					// Reusing an existing entry keeps its previously stored SelectedNode.
					content.Nodes			= nodes;
					content.IsLoaded		= true;
				}
				else
				{
					content					= new NodeContentType();
					content.DocType			= docType;
					content.Nodes			= nodes;
					content.IsLoaded		= true;
					ArrayList.Synchronized(_nodeRegister).Add(content);
				}
			}

		}

		/// <summary>
		/// Puts nodes into the NodeController
		/// </summary>
		public static void AddNodes(ContentType	docType, TreeNodeCollection nodes, int methodologyID)
		{
			if (methodologyID != _methodologyID)
				Clear();

			_methodologyID = methodologyID;
			// The cache keeps its own array of the node references, so later changes to the live
			// collection do not alter it.
			TreeNode [] list = new TreeNode[nodes.Count];
			for(int i = 0; i < nodes.Count; i++)
				list[i] = nodes[i];

			AddNodes(docType, list, _methodologyID);
		}

		/// <summary>
		/// Adds a selected node item
		/// </summary>
		public static void AddSelected(ContentType docType, TreeNode selected, int methodologyID)
		{
			if (methodologyID != _methodologyID)
				Clear();

			lock (_nodeRegister)
			{
				// seek this doc type
				NodeContentType	content = findForDocType(docType);
				// A selection is only kept for a type that already has nodes added. Otherwise it
				// is dropped.
				if (content != null)
					content.SelectedNode = selected;
			}
		}

		/// <summary>
		/// Returns Selected Node
		/// </summary>
		public static TreeNode GetSelected(ContentType docType, int methodologyID)
		{
			if (methodologyID != _methodologyID)
				Clear();

			NodeContentType content = findForDocType(docType);
			// Returns null unless nodes are cached for the type.
			if (content != null && content.Nodes != null)
				return content.SelectedNode;
			else
				return null;
		}

		/// <summary>
		/// This is a linear search. AddNodes reuses an existing entry, so each type has at most one
		/// entry.
		/// </summary>
		static private NodeContentType findForDocType(ContentType docType)
		{
			foreach(NodeContentType c in ArrayList.Synchronized(_nodeRegister))
				if (docType == c.DocType)
					return c;

			return null;
		}

		/// <summary>
		/// After removal, IsLoaded reports false and the type must be added again.
		/// </summary>
		static private void clearForDocType(ContentType docType)
		{
            for (int i = 0; i < _nodeRegister.Count; i++)
			{
                NodeContentType c = (NodeContentType)_nodeRegister[i];
				if (docType == c.DocType)
					_nodeRegister.Remove(c);
			}
		}

	}
}
