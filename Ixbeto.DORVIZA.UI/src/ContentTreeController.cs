/*
 * Gives the rest of the UI static access to one shared content tree, and each method passes its
 * call straight through to that tree. Init must run first, because it stores the tree and
 * initializes it. Any method called before Init has no tree to work on.
 */
using System.Windows.Forms;
using Ixbeto.DORVIZA.Data;
using System.Web;
using Qios.DevSuite.Components;
using Ixbeto.DORVIZA.UI;

namespace Ixbeto.DORVIZA.UI
{
	public class ContentTreeController {

		#region Fields (1) 

		/// <summary>
		/// Set only by Init, and every other method uses it without a null check.
		/// </summary>
		private static ContentTree _cTree;

		#endregion Fields 

		#region Constructors (1) 

		// Static constructor:
		static ContentTreeController() {

		}

		#endregion Constructors 

		#region Methods (11) 

		// Public Methods (11) 

		public static void Init(ContentTree cTree) {
			_cTree = cTree;
			// A later call to Init replaces the stored tree and initializes the new one in the
			// same way.
			_cTree.Init(true);
		}
		public static void RefreshContentTree() {
			_cTree.RefreshContentTree();
		}
		public static ContentNode[] GetNodes() {
			
			return _cTree.GetNodes();

		}
		public static void RemoveDocument(DocumentBase doc, bool removeChildren) {
			_cTree.RemoveDocument(doc, removeChildren);
		}
		public static void LoadMethodology(int methID) {
			
			_cTree.LoadMethodology(methID);
		}
		public static void UnLoadMethodology(int methID) {
			_cTree.UnLoadMethodology(methID);
		}
		public static void DeleteMethodologyNode(Methodology m) {
			
			_cTree.DeleteMethodologyNode(m);
		}
		public static void RenameMethodologyNode(Methodology m) {
			_cTree.RenameMethodologyNode(m);
		}
		public static void ExpandToDocument(DocumentBase doc) {
			
			// The two flags passed here are fixed, so callers cannot change how the tree expands.
			_cTree.ExpandToDocument(doc, false, true);
			
		}
		public static void CreateMethodologyNode() {
			_cTree.CreateMethodologyNode();
		}
		public static void ImportMethodology() {
			_cTree.ImportMethodology();
		}

		#endregion Methods 
	}
}
