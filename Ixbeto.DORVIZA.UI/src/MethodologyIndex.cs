/*
 * Shows the index terms bound to one methodology and gives back the content that the user picks.
 * The constructor loads the terms through IndexTermController and binds them, together with the
 * methodology, to the DocumentIndex control. When that control raises ContentSelected, the handler
 * stores the chosen content and sets DialogResult to OK, which ends a modal showing. The caller
 * then reads Document.
 */
namespace Ixbeto.DORVIZA.UI
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Ixbeto.DORVIZA.Data;


	/// <summary>
	/// Dialog listing the index terms of a methodology.
	/// </summary>
	public class MethodologyIndex : System.Windows.Forms.Form
	{
		private DocumentIndex methIndex;

		private DocumentBase _document;

		private System.ComponentModel.Container components = null;


		public MethodologyIndex(Methodology meth)
		{
			InitializeComponent();

			this.Text = meth.Name + " Index";

			IndexTermCollection idxData = IndexTermController.ListTerms();

			// The control is cleared first so the new binding replaces whatever it already held.
			methIndex.Clear();
			methIndex.BindTerms(idxData, meth);
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MethodologyIndex));
			this.methIndex = new DocumentIndex();
			this.SuspendLayout();
			// 
			// methIndex
			// 
			this.methIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.methIndex.Location = new System.Drawing.Point(8, 8);
			this.methIndex.Name = "methIndex";
			this.methIndex.Size = new System.Drawing.Size(360, 520);
			this.methIndex.TabIndex = 0;
			this.methIndex.ContentSelected += new Ixbeto.DORVIZA.ContentSelectedEventHandler(this.methIndex_ContentSelected);
			// 
			// MethodologyIndex
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(370, 536);
			this.Controls.Add(this.methIndex);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MethodologyIndex";
			this.Text = "Methodology Index";
			this.ResumeLayout(false);
		}
		#endregion

		private void methIndex_ContentSelected(Ixbeto.DORVIZA.ContentSelectedEventArgs e)
		{
			_document = e.Content;
			this.DialogResult = DialogResult.OK;
		}

		public DocumentBase Document
		{
			// Stays null until content is selected.
			get { return _document; }
		}
	}
}
