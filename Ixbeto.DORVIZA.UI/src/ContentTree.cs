using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Config;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// The tree of methodologies and their pages. In the main window it shows every methodology
	/// that is not hidden, each under a node named after it. In manage mode it shows the pages of
	/// one content type of one methodology, and its pages can be edited, moved and dragged; pages
	/// dropped from another tree are offered through ContentAdd.
	/// </summary>
	public class ContentTree : TreeView
	{
		private bool _allowDragDrop = false;
		private bool _manageMode = false;
		private bool _pagesEditable = false;
		private bool _isTrial = true;
		private bool _raiseSelected = true;
		private bool _excludeShortcuts = false;
		private ContentType _docType = ContentType.All;
		private Methodology _methodology = null;
		private ContentNodeComparer _comparer = new ContentNodeComparer();
		private ContextMenu _pageMenu;

		public event ContentSelectedEventHandler ContentSelected;
		public event ContentSelectedEventHandler AddPage;
		public event ContentSelectedEventHandler AddChildPage;
		public event ContentSelectedEventHandler EditPage;
		public event ContentSelectedEventHandler DeletePage;
		public event ContentMoveEventHandler ContentMove;
		public event ContentMoveEventHandler ContentAdd;
		public event EventHandler ContentChanged;
		public event EventHandler ContentLoaded;

		public ContentTree()
		{
			HideSelection = false;
			_pageMenu = new ContextMenu(new MenuItem[] {
				new MenuItem("&New Page", new EventHandler(menuAddPage_Click)),
				new MenuItem("New &Child Page", new EventHandler(menuAddChildPage_Click)),
				new MenuItem("&Edit Page", new EventHandler(menuEditPage_Click)),
				new MenuItem("&Rename Page", new EventHandler(menuRename_Click)),
				new MenuItem("&Delete Page", new EventHandler(menuDeletePage_Click)) });
		}

		#region Properties

		public bool AllowDragDrop
		{
			get { return _allowDragDrop; }
			set { _allowDragDrop = value; }
		}

		public bool ManageMode
		{
			get { return _manageMode; }
			set { _manageMode = value; }
		}

		public bool PagesEditable
		{
			get { return _pagesEditable; }
			set
			{
				_pagesEditable = value;
				LabelEdit = value;
				ContextMenu = value ? _pageMenu : null;
			}
		}

		public bool IsTrial
		{
			get { return _isTrial; }
			set { _isTrial = value; }
		}

		public bool HasNodes
		{
			get { return Nodes.Count > 0; }
		}

		#endregion

		#region Loading

		public void Init(bool loadContent)
		{
			if (loadContent)
				RefreshContentTree();
		}

		/// <summary>
		/// Reloads every methodology that Settings.HiddenMethodologies does not hide.
		/// </summary>
		public void RefreshContentTree()
		{
			BeginUpdate();
			Nodes.Clear();
			ArrayList hidden = new ArrayList(Settings.HiddenMethodologies.Split(','));
			foreach (Methodology m in MethodologyController.ListAll(true))
			{
				if (!hidden.Contains(m.ID.ToString()))
					LoadMethodology(m.ID);
			}
			EndUpdate();
			onEvent(ContentLoaded);
		}

		public void LoadMethodology(int methID)
		{
			Methodology m = MethodologyController.GetMethodology(methID, true);
			if (m == null || findMethodologyNode(methID) != null)
				return;
			DocumentBaseCollection top = DocumentController.GetTopLevel(methID, true);
			DocumentBase root = null;
			if (m.DocumentID > 0 && DocumentController.DocumentExists(m.DocumentID, true))
				root = new DocumentBase(m.DocumentID);
			else if (top.Count > 0)
				root = top[0];
			// A methodology without pages has nothing to show.
			if (root == null)
				return;
			ContentNode node = new ContentNode(root, m);
			addChildren(node, root, ContentType.All);
			foreach (DocumentBase doc in top)
			{
				if (doc.ID != root.ID)
					insertSorted(node.Nodes, pageNode(doc, ContentType.All));
			}
			Nodes.Add(node);
		}

		public void UnLoadMethodology(int methID)
		{
			ContentNode node = findMethodologyNode(methID);
			if (node != null)
				node.Remove();
		}

		public void DeleteMethodologyNode(Methodology m)
		{
			UnLoadMethodology(m.ID);
		}

		public void RenameMethodologyNode(Methodology m)
		{
			ContentNode node = findMethodologyNode(m.ID);
			if (node != null)
			{
				node.NodeMethodology = m;
				node.Text = m.LongName;
			}
		}

		public void CreateMethodologyNode()
		{
			MethManager manager = new MethManager(null);
			manager.MethodologyChanged += new MethodologyChangedEventHandler(manager_MethodologyChanged);
			manager.ShowDialog(FindForm());
		}

		public void ImportMethodology()
		{
			new ImportMethData().ShowDialog(FindForm());
			RefreshContentTree();
		}

		public void LoadContent(ContentType docType, Methodology m)
		{
			LoadContent(docType, m, null, false, false, true);
		}

		/// <summary>
		/// Shows the pages of one content type of a methodology: each page of that type whose
		/// parent is of another type starts a branch. ContentType.All shows the whole methodology.
		/// Without a page to select, the page last selected for the type is selected again.
		/// </summary>
		public void LoadContent(ContentType docType, Methodology m, DocumentBase selectDoc, bool expandAll, bool excludeShortcuts, bool raiseLoaded)
		{
			_docType = docType;
			_methodology = m;
			_excludeShortcuts = excludeShortcuts;
			BeginUpdate();
			Nodes.Clear();
			DocumentBaseCollection docs = DocumentController.ListForMethodology(m.ID, true, excludeShortcuts);
			Hashtable types = new Hashtable();
			foreach (DocumentBase doc in docs)
				types[doc.ID] = doc.DocumentType;
			foreach (DocumentBase doc in docs)
			{
				bool isRoot = docType == ContentType.All ? doc.ParentID == -1
					: doc.DocumentType == docType && !docType.Equals(types[doc.ParentID]);
				if (isRoot)
					insertSorted(Nodes, pageNode(doc, docType));
			}
			if (expandAll)
				ExpandAll();
			EndUpdate();
			NodeController.AddNodes(docType, Nodes, m.ID);
			ContentNode last = NodeController.GetSelected(docType, m.ID) as ContentNode;
			if (selectDoc == null && last != null)
				selectDoc = last.NodeContent;
			if (selectDoc != null)
				ExpandToDocument(selectDoc, true, true);
			if (raiseLoaded)
				onEvent(ContentLoaded);
		}

		public void ReloadContent(DocumentBase selectDoc)
		{
			if (_methodology != null)
			{
				LoadContent(_docType, _methodology, selectDoc, false, _excludeShortcuts, true);
			}
			else
			{
				RefreshContentTree();
				if (selectDoc != null)
					ExpandToDocument(selectDoc, true, true);
			}
		}

		public ContentNode[] GetNodes()
		{
			ContentNode[] nodes = new ContentNode[Nodes.Count];
			Nodes.CopyTo(nodes, 0);
			return nodes;
		}

		/// <summary>
		/// Shows copies of another tree's nodes.
		/// </summary>
		public void LoadNodes(ContentNode[] nodes)
		{
			BeginUpdate();
			Nodes.Clear();
			foreach (ContentNode node in nodes)
				Nodes.Add((ContentNode)node.Clone());
			EndUpdate();
			onEvent(ContentLoaded);
		}

		private ContentNode pageNode(DocumentBase doc, ContentType docType)
		{
			ContentNode node = new ContentNode(doc, NodeType.Content);
			addChildren(node, doc, docType);
			return node;
		}

		private void addChildren(ContentNode node, DocumentBase doc, ContentType docType)
		{
			foreach (DocumentBase child in doc.GetChildren(_excludeShortcuts))
			{
				if (docType == ContentType.All || child.DocumentType == docType)
					node.Nodes.Add(pageNode(child, docType));
			}
		}

		// Keeps siblings in the order of their documents' sequence.
		private void insertSorted(TreeNodeCollection nodes, ContentNode node)
		{
			int i = 0;
			while (i < nodes.Count && ((IComparer)_comparer).Compare(nodes[i], node) <= 0)
				i++;
			nodes.Insert(i, node);
		}

		#endregion

		#region Finding and selecting

		private ContentNode findNode(TreeNodeCollection nodes, int docID)
		{
			foreach (ContentNode node in nodes)
			{
				if (node.NodeContent != null && node.NodeContent.ID == docID)
					return node;
				ContentNode found = findNode(node.Nodes, docID);
				if (found != null)
					return found;
			}
			return null;
		}

		private ContentNode findMethodologyNode(int methID)
		{
			foreach (ContentNode node in Nodes)
			{
				if (node.NodeMethodology != null && node.NodeMethodology.ID == methID)
					return node;
			}
			return null;
		}

		public void ExpandToDocument(DocumentBase doc)
		{
			ExpandToDocument(doc, false, true);
		}

		/// <summary>
		/// Opens the branches down to the page's node and, when asked, selects it, raising
		/// ContentSelected only when raiseSelected is set.
		/// </summary>
		public void ExpandToDocument(DocumentBase doc, bool raiseSelected, bool select)
		{
			ContentNode node = findNode(Nodes, doc.ID);
			if (node == null)
				return;
			// Opening the branch may collapse another and move the selection: that is not raised.
			_raiseSelected = false;
			node.EnsureVisible();
			if (select)
			{
				_raiseSelected = raiseSelected;
				SelectedNode = node;
			}
			_raiseSelected = true;
		}

		public void SelectFirst()
		{
			if (HasNodes)
				SelectedNode = Nodes[0];
		}

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			ContentNode node = e.Node as ContentNode;
			if (node == null)
				return;
			if (_methodology != null)
				NodeController.AddSelected(_docType, node, _methodology.ID);
			if (_raiseSelected && ContentSelected != null)
				ContentSelected(new ContentSelectedEventArgs(node.NodeContent));
		}

		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			base.OnBeforeExpand(e);
			// Only one methodology is open at a time when Settings ask for one branch.
			if (!_manageMode && e.Node.Parent == null && Settings.DisplayOneTreeviewBranch)
			{
				foreach (TreeNode node in Nodes)
				{
					if (node != e.Node)
						node.Collapse();
				}
			}
		}

		#endregion

		#region Changing pages

		public void AddDocument(DocumentBase doc)
		{
			AddChildDocuments(doc, false);
		}

		public void AddChildDocument(DocumentBase doc)
		{
			AddChildDocuments(doc, false);
		}

		/// <summary>
		/// Adds a page's node under its parent's node, with its sub pages when asked, and selects
		/// it. A page whose parent is not shown goes to the top of its methodology.
		/// </summary>
		public void AddChildDocuments(DocumentBase doc, bool withChildren)
		{
			ContentNode node = withChildren ? pageNode(doc, _docType) : new ContentNode(doc, NodeType.Content);
			ContentNode parent = findNode(Nodes, doc.ParentID);
			if (parent == null && _methodology == null)
				parent = findMethodologyNode(doc.MethodologyID);
			insertSorted(parent == null ? Nodes : parent.Nodes, node);
			SelectedNode = node;
			onEvent(ContentChanged);
		}

		public void ReloadDocument(DocumentBase doc)
		{
			ContentNode node = findNode(Nodes, doc.ID);
			if (node == null)
				return;
			node.NodeContent = new DocumentBase(doc.ID);
			if (node.NodeMethodology == null)
				node.Text = node.NodeContent.Name;
		}

		/// <summary>
		/// Removes a page's node. Sub pages that stay go to the top, where deleting the page puts
		/// them.
		/// </summary>
		public void RemoveDocument(DocumentBase doc, bool removeChildren)
		{
			ContentNode node = findNode(Nodes, doc.ID);
			if (node == null)
				return;
			if (!removeChildren)
			{
				ContentNode top = _methodology == null ? findMethodologyNode(doc.MethodologyID) : null;
				while (node.Nodes.Count > 0)
				{
					ContentNode child = (ContentNode)node.Nodes[0];
					child.Remove();
					insertSorted(top == null ? Nodes : top.Nodes, child);
				}
			}
			NodeController.Remove(node);
			node.Remove();
		}

		public void BeginRename()
		{
			ContentNode node = SelectedNode as ContentNode;
			if (_pagesEditable && node != null && node.NodeContentType == NodeType.Content)
				node.BeginEdit();
		}

		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			base.OnAfterLabelEdit(e);
			ContentNode node = e.Node as ContentNode;
			if (e.Label == null || node == null)
				return;
			if (e.Label.Trim().Length == 0)
			{
				e.CancelEdit = true;
				return;
			}
			Document doc = DocumentController.GetDocument(node.NodeContent.ID);
			doc.Name = e.Label.Trim();
			doc.FileName = doc.Name + ".htm";
			DocumentController.SaveDocument(doc, false);
			MenuControllerEx.RenamePage(doc.ID, doc.Name);
			node.NodeContent = doc;
			onEvent(ContentChanged);
		}

		public void MoveUp()
		{
			moveAmongSiblings(-1);
		}

		public void MoveDown()
		{
			moveAmongSiblings(1);
		}

		/// <summary>
		/// Swaps the selected page with the sibling before or after it.
		/// </summary>
		private void moveAmongSiblings(int step)
		{
			DocumentBase doc = selectedDocument();
			if (doc == null)
				return;
			DocumentBaseCollection siblings = siblingsOf(doc);
			int index = 0;
			while (index < siblings.Count && siblings[index].ID != doc.ID)
				index++;
			index += step;
			if (index >= 0 && index < siblings.Count)
			{
				doc.Sequence = siblings[index].Sequence;
				DocumentBase.Resequence(doc, step < 0);
			}
			changed(doc);
		}

		/// <summary>
		/// Makes the selected page a sibling of its parent, placed just after it.
		/// </summary>
		public void UpLevel()
		{
			DocumentBase selected = selectedDocument();
			if (selected == null || selected.ParentID == -1)
				return;
			Document doc = DocumentController.GetDocument(selected.ID);
			DocumentBase parent = new DocumentBase(doc.ParentID);
			doc.ParentID = parent.ParentID;
			doc.Sequence = parent.Sequence + 1;
			DocumentController.SaveDocument(doc, false);
			DocumentBase.Resequence(doc, true);
			changed(doc);
		}

		/// <summary>
		/// Makes the selected page the last child of the sibling before it.
		/// </summary>
		public void DownLevel()
		{
			DocumentBase selected = selectedDocument();
			if (selected == null)
				return;
			DocumentBase previous = null;
			foreach (DocumentBase sibling in siblingsOf(selected))
			{
				if (sibling.ID == selected.ID)
					break;
				previous = sibling;
			}
			if (previous != null)
			{
				Document doc = DocumentController.GetDocument(selected.ID);
				doc.Sequence = previous.GetNextChildSequence();
				doc.ParentID = previous.ID;
				DocumentController.SaveDocument(doc, false);
			}
			changed(selected);
		}

		private static DocumentBaseCollection siblingsOf(DocumentBase doc)
		{
			return doc.ParentID == -1 ? DocumentController.GetTopLevel(doc.MethodologyID, true) : DocumentController.GetChildren(doc.ParentID);
		}

		private DocumentBase selectedDocument()
		{
			ContentNode node = SelectedNode as ContentNode;
			if (node == null || node.NodeContent == null)
				return null;
			return new DocumentBase(node.NodeContent.ID);
		}

		private void changed(DocumentBase doc)
		{
			if (_methodology != null)
				LoadContent(_docType, _methodology, doc, false, _excludeShortcuts, false);
			else
				ReloadContent(doc);
			onEvent(ContentChanged);
		}

		#endregion

		#region Drag and drop

		protected override void OnItemDrag(ItemDragEventArgs e)
		{
			base.OnItemDrag(e);
			ContentNode node = e.Item as ContentNode;
			if (_manageMode && node != null && node.NodeContentType == NodeType.Content)
				DoDragDrop(node, DragDropEffects.Copy | DragDropEffects.Move);
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			setDropEffect(e);
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			setDropEffect(e);
		}

		// Holding Ctrl copies; otherwise the page moves.
		private void setDropEffect(DragEventArgs e)
		{
			if (!_allowDragDrop || !e.Data.GetDataPresent(typeof(ContentNode)))
				e.Effect = DragDropEffects.None;
			else
				e.Effect = (e.KeyState & 8) == 8 ? DragDropEffects.Copy : DragDropEffects.Move;
		}

		/// <summary>
		/// A page dropped from this tree raises ContentMove, one from another tree ContentAdd; the
		/// page dropped on is the destination, or none when dropped beside the nodes.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			ContentNode source = e.Data.GetData(typeof(ContentNode)) as ContentNode;
			DragDropResult result = e.Effect == DragDropEffects.Copy ? DragDropResult.Copy
				: e.Effect == DragDropEffects.Move ? DragDropResult.Move : DragDropResult.Cancel;
			if (!_allowDragDrop || source == null || result == DragDropResult.Cancel)
				return;
			ContentNode target = GetNodeAt(PointToClient(new Point(e.X, e.Y))) as ContentNode;
			ContentMoveEventArgs args = new ContentMoveEventArgs(source.NodeContent, target == null ? null : target.NodeContent);
			args.DoCopy = (result == DragDropResult.Copy);
			ContentMoveEventHandler handler = source.TreeView == this ? ContentMove : ContentAdd;
			if (handler != null)
				handler(this, args);
		}

		#endregion

		#region Menu

		private void raise(ContentSelectedEventHandler handler)
		{
			ContentNode node = SelectedNode as ContentNode;
			if (handler != null)
				handler(new ContentSelectedEventArgs(node == null ? null : node.NodeContent));
		}

		private void onEvent(EventHandler handler)
		{
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		private void menuAddPage_Click(object sender, EventArgs e)
		{
			raise(AddPage);
		}

		private void menuAddChildPage_Click(object sender, EventArgs e)
		{
			raise(AddChildPage);
		}

		private void menuEditPage_Click(object sender, EventArgs e)
		{
			raise(EditPage);
		}

		private void menuRename_Click(object sender, EventArgs e)
		{
			BeginRename();
		}

		private void menuDeletePage_Click(object sender, EventArgs e)
		{
			raise(DeletePage);
		}

		private void manager_MethodologyChanged(object sender, MethodologyChangedEventArgs args)
		{
			if (args.Methodology != null)
				LoadMethodology(args.Methodology.ID);
		}

		#endregion
	}
}
