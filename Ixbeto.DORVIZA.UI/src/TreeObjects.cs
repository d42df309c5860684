/*
 * Enumerations for tree node kinds, backup direction and drag-drop outcomes.
 */
using System.Windows.Forms;

namespace Ixbeto.DORVIZA.UI {
	public enum NodeType {
		Methodology = 1,
		Content
	}
	public enum BackupOperation {Backup, Restore}
	/// <summary>
	/// Values start at 1, so the default value 0 matches no member.
	/// </summary>
	public enum DragDropResult {Copy = 1, Move, Cancel}
}
