namespace Ixbeto.DORVIZA.UI {
	/// <summary>
	/// Summary description for ImportMethodology.
	/// </summary>
	public class ImportMethodology : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.ProgressBar pbImport;
		private System.Windows.Forms.Label lblStatus;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public ImportMethodology() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		protected override void OnLoad(System.EventArgs e) {
			base.OnLoad (e);
		}

		/// <summary>
		/// Gets or sets the progress message
		/// </summary>
		public string StatusMessage {
			get {
				return this.lblStatus.Text;
			}
			set {
				this.lblStatus.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the progress max value
		/// </summary>
		public int ProgressMax {
			get {
				return this.pbImport.Maximum;
			}
			set {
				this.pbImport.Maximum = value;
			}
		}

		/// <summary>
		/// Gets or sets the progress min value
		/// </summary>
		public int ProgressMinimum {
			get {
				return this.pbImport.Minimum;
			}
			set {
				this.pbImport.Minimum = value;
			}
		}
	
		/// <summary>
		/// Gets or sets the progress value
		/// </summary>
		public int ProgressValue {
			get {
				return this.pbImport.Value;
			}
			set {
				// Must lie between ProgressMinimum and ProgressMax, or ProgressBar throws.
				this.pbImport.Value = value;
			}
		}
	
		/// <summary>
		/// Performs a step on the progress bar
		/// </summary>
		public void PerformStep () {
			// Adds ProgressStep to the value and stops at ProgressMax.
			this.pbImport.PerformStep();
		}

		/// <summary>
		/// Gets or sets the amount to increment on a step
		/// </summary>
		public int ProgressStep {
			get {
				return this.pbImport.Step;
			}
			set {
				this.pbImport.Step = value;
			}
		}
	
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing )
			{
				if (components != null) 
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImportMethodology));
            this.pbImport = new System.Windows.Forms.ProgressBar();
            this.lblMessage = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pbImport
            // 
            this.pbImport.Location = new System.Drawing.Point(16, 72);
            this.pbImport.Name = "pbImport";
            this.pbImport.Size = new System.Drawing.Size(472, 23);
            this.pbImport.TabIndex = 0;
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(16, 16);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(408, 23);
            this.lblMessage.TabIndex = 1;
            this.lblMessage.Text = "Please wait while your methodology content is updated to the latest version.";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(336, 48);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(160, 23);
            this.lblStatus.TabIndex = 2;
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ImportMethodology
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(236)), ((System.Byte)(233)), ((System.Byte)(216)));
            this.ClientSize = new System.Drawing.Size(504, 103);
            this.ControlBox = false;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pbImport);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ImportMethodology";
            this.Text = "Update Content";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.ImportMethodology_Load);
            this.ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// Raised by MergeMethodologyContent. ProgressPercent is a fraction that maps onto the
		/// default 0 to 100 bar range, so 0.42 becomes 42.
		/// </summary>
		private void MethodologyController_ImportProgess(object sender, Ixbeto.DORVIZA.ImportProgressEventArgs e) {
			// The merge runs on its own thread: the controls are changed on theirs.
			if (this.InvokeRequired) {
				this.Invoke(new ImportProgressEventHandler(MethodologyController_ImportProgess), new object[] { sender, e });
				return;
			}
			this.StatusMessage = e.Status;
			// Convert.ToInt32 rounds to nearest rather than truncating. ProgressBar.Value throws
			// if the result falls outside Minimum..Maximum.
			this.ProgressValue = System.Convert.ToInt32(e.ProgressPercent * 100);
		}

		private void ImportMethodology_Load(object sender, System.EventArgs e)
		{
			//When the form loads - start a thread to do all this work
			System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(doMerge));
			// The merge runs on its own thread so that the form can finish loading and repaint
			// while content is updated.
			thread.Start();
		}

		private void doMerge () {
			// Subscribed before the merge starts so that the first progress report is not missed.
			MethodologyController.ImportProgess +=new ImportProgressEventHandler(MethodologyController_ImportProgess);
			MethodologyController.MergeMethodologyContent();
			MethodologyController.ImportProgess -=new ImportProgressEventHandler(MethodologyController_ImportProgess);
			// Reached only after MergeMethodologyContent returns; the form is closed on its own thread.
			this.Invoke(new System.Windows.Forms.MethodInvoker(this.Close));
		}

	}
}
