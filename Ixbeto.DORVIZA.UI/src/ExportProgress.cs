/*
 * Exports methodologies to static web folders while a small progress form is on screen. Loading
 * the form starts ExportMeths on a thread-pool thread through a delegate's BeginInvoke, and the
 * completion callback closes the form. For each methodology, a folder under the export location is
 * rebuilt from scratch with stylesheets, resources, main.htm (a two-frame page), leftnav.htm (a
 * tree script built from the document hierarchy) and, for each document, an ID_content.htm
 * frameset plus an ID.htm content page. Every .htm file is then rescanned to turn crossref markers
 * into real links. Documents that pages refer to but that were not exported get copies of a
 * same-named exported page. The worker thread reaches the form only through AddLabel and DoClose,
 * which marshal to the UI thread with Invoke.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Ixbeto.DORVIZA.Data;
using Elrora.Licensing.UI;
using System.IO;
using Ixbeto.DORVIZA.Config;
using Word = Microsoft.Office.Interop.Word;
using System.Text.RegularExpressions;
using System.Net;
using System.Text;

namespace Ixbeto.DORVIZA.UI
{
	/// <summary>
	/// Summary description for ExportProgress.
	/// </summary>
	public class ExportProgress : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set once in the constructor and read by ExportMeths on the worker thread; each
		/// methodology becomes one export folder.
		/// </summary>
		private MethodologyCollection methodologiesForExport;
		/// <summary>
		/// Parent directory of the export. Each methodology's folder is
		/// Path.Combine(exportLocation, m.Name), so an existing subfolder with that name is deleted
		/// and rebuilt.
		/// </summary>
		private string exportLocation;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.ComponentModel.Container components;
        string results = "";

		public ExportProgress(MethodologyCollection meths, string exportFileLocation)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			methodologiesForExport = meths;
			exportLocation = exportFileLocation; 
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExportProgress));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(104, 16);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(76, 72);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label1.Location = new System.Drawing.Point(0, 119);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(296, 23);
            this.label1.TabIndex = 1;
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label2.Location = new System.Drawing.Point(0, 96);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(296, 23);
            this.label2.TabIndex = 2;
            this.label2.Text = "Export in progress, this may take several minutes.";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ExportProgress
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(296, 142);
            this.ControlBox = false;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Name = "ExportProgress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export to Web in Progress";
            this.Load += new System.EventHandler(this.ExportProgress_Load);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Starting from Load means the form and its handle exist before the worker can call
		/// AddLabel and DoClose, which depend on Invoke.
		/// </summary>
		private void ExportProgress_Load(object sender, System.EventArgs e)
		{
			DoExport();
		}

		private delegate void ExportToWebDelegate(MethodologyCollection exportMethodologies);
		private void DoExport()
		{
			ExportToWebDelegate exporter = new ExportToWebDelegate(ExportMeths);
			AsyncCallback callbackmethod = new AsyncCallback(finishMethExport);
			// BeginInvoke runs ExportMeths on a thread-pool thread and returns at once, so Load
			// finishes and the form paints while the export runs. finishMethExport is called on
			// that thread when ExportMeths returns, whether it completed or went through its
			// catch.
			exporter.BeginInvoke(methodologiesForExport, callbackmethod, null);

			//close the form when the export is finished

		}

		private delegate void stringDelegate(string s);
		/// <summary>
		/// Callable from any thread. Off the UI thread it re-invokes itself through Invoke, which
		/// blocks the worker until the label is set; the second call then takes the direct path.
		/// </summary>
		private void AddLabel(string s)
		{
			if (label1.InvokeRequired)
			{   
				stringDelegate a = new stringDelegate(AddLabel);  
				this.Invoke(a, new object[] {s});
				return;
			}
			label1.Text = s;
		}
        private delegate void closeDelegate();
		/// <summary>
		/// Same marshalling as AddLabel, so Close runs on the UI thread. It is reached from the
		/// completion callback and from the error path in ExportMeths.
		/// </summary>
		private void DoClose()
		{
			if (label1.InvokeRequired)
			{   
				closeDelegate a = new closeDelegate(DoClose);  
				this.Invoke(a, new object[] { });
				return;
			}
			Close();
		}

		/// <summary>
		/// Per methodology the steps keep this order: the folder is wiped and recreated, static
		/// assets are placed, frames and nav are written, pages are exported, crossrefs are
		/// rewritten in place, and only then are the rewritten pages scanned for IDs of documents
		/// outside the methodology. Any exception stops the remaining methodologies, shows the
		/// error and closes the form.
		/// </summary>
		private void ExportMeths(MethodologyCollection meths)
		{
            try
            {
                foreach (Methodology m in meths)
                {
                    string methodologyLocation = Path.Combine(exportLocation, m.Name);
                    AddLabel("Exporting " + m.Name);
                    System.Windows.Forms.Application.DoEvents();
                    // Deleting first makes each export a full rebuild, so pages of removed
                    // documents do not survive. It also gives CopyFolder, which does not
                    // overwrite, an empty Resources folder.
                    if (Directory.Exists(methodologyLocation))
                    {
                        Directory.Delete(methodologyLocation, true);
                    }
                    Directory.CreateDirectory(methodologyLocation);
                    // Stylesheets from Settings keep their own file names and overwrite is on.
                    // Resources then receives a recursive copy of the user HTML resource folder.
                    File.Copy(Settings.EditDefaultStylesheet, Path.Combine(methodologyLocation, Path.GetFileName(Settings.EditDefaultStylesheet)), true);
                    File.Copy(Settings.ViewDefaultStylesheet, Path.Combine(methodologyLocation, Path.GetFileName(Settings.ViewDefaultStylesheet)), true);
                    CopyFolder(Settings.UserHtmlResourcesPath, Path.Combine(methodologyLocation, "Resources"));
                    //copy resources
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ua.js", Path.Combine(methodologyLocation, "ua.js"));
                    // ua.js and ftiens4.js are named by the SCRIPT tags writeHeader emits, so they
                    // must sit beside leftnav.htm.
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftiens4.js", Path.Combine(methodologyLocation, "ftiens4.js"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.diffDoc.gif", Path.Combine(methodologyLocation, "diffDoc.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.diffFolder.gif", Path.Combine(methodologyLocation, "diffFolder.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftv2blank.gif", Path.Combine(methodologyLocation, "ftv2blank.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftv2doc.gif", Path.Combine(methodologyLocation, "ftv2doc.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftv2folderclosed.gif", Path.Combine(methodologyLocation, "ftv2folderclosed.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftv2folderopen.gif", Path.Combine(methodologyLocation, "ftv2folderopen.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftv2lastnode.gif", Path.Combine(methodologyLocation, "ftv2lastnode.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftv2link.gif", Path.Combine(methodologyLocation, "ftv2link.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftv2mlastnode.gif", Path.Combine(methodologyLocation, "ftv2mlastnode.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftv2mnode.gif", Path.Combine(methodologyLocation, "ftv2mnode.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftv2node.gif", Path.Combine(methodologyLocation, "ftv2node.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftv2plastnode.gif", Path.Combine(methodologyLocation, "ftv2plastnode.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftv2pnode.gif", Path.Combine(methodologyLocation, "ftv2pnode.gif"));
                    streamFile("Ixbeto.DORVIZA.UI.Resources.ftv2vertline.gif", Path.Combine(methodologyLocation, "ftv2vertline.gif"));
                    // Image for the download link that insertDownloadButton adds to exported
                    // pages.
                    streamFile("Ixbeto.DORVIZA.UI.Resources.DownloadTemplate.gif", Path.Combine(methodologyLocation, "DownloadTemplate.gif"));


                    // Top-level document of the methodology; main.htm opens its ID.htm in the
                    // right-hand frame.
                    DocumentBase md = DocumentController.GetTopLevelEx(m.ID, true);
                    //create main.htm;
                    createContentFile(methodologyLocation, m.Name, md.ID.ToString() + ".htm", "main.htm");
                    //create leftnav.htm;
                    createLeftNav(m, methodologyLocation);

                    // exportToWeb writes the pages and returns every listed document.
                    // fixUpFileExtensions must run next, so the scan below sees rewritten links
                    // rather than raw markers.
                    DocumentBaseCollection exportedDocs = exportToWeb(m, methodologyLocation);
                    fixUpFileExtensions(exportedDocs, methodologyLocation);
                    ArrayList docsInNav = new ArrayList();
                    // The scan yields nine-character fragments from content pages, and the loop
                    // keeps those that match no exported ID. Matching is by string, so an ID only
                    // matches if its text is exactly nine characters. For example, ID 123456789
                    // matches "123456789", while ID 42 never matches.
                    ArrayList docidsInFiles = locateEmbeddedDocids(methodologyLocation);
                    foreach (string foundDocid in docidsInFiles)
                    {
                        bool found = false;
                        foreach (DocumentBase d in exportedDocs)
                        {
                            // An exception while reading an ID counts as found, so that fragment
                            // is not looked up later.
                            try
                            {
                                if (d.ID.ToString().Equals(foundDocid))
                                {
                                    found = true;
                                    break;
                                }
                            }
                            catch { found = true; break; }
                        }

                        if (!found)
                        {
                            docsInNav.Add(foundDocid);
                        }
                    }

                    ArrayList docidsToProcess = new ArrayList();
                    // Removes duplicates, since one ID shows up once for every link or page that
                    // names it.
                    if (docsInNav.Count > 0)
                    {
                        foreach (string docid in docsInNav)
                        {
                            if (!docidsToProcess.Contains(docid))
                            {
                                docidsToProcess.Add(docid);
                            }
                        }
                    }
                    DocumentBaseCollection additionalDocsFromShortcuts = new DocumentBaseCollection();
                    foreach (string docid in docidsToProcess)
                    {
                        try
                        {
                            // Fragments that are not numbers make Convert.ToInt32 throw and are
                            // dropped by the catch, together with IDs GetDocument can't load.
                            additionalDocsFromShortcuts.Add(DocumentController.GetDocument(Convert.ToInt32(docid)));
                        }
                        catch
                        {
                            //document doesn't exist.
                        }
                    }
                    // Each extra document takes the pages of the first exported document with the
                    // same Name that has a page file: its ID.htm and ID_content.htm are copied
                    // under the extra document's ID. Copy does not overwrite, so an existing
                    // target throws and is swallowed; the inner loop stops only after something
                    // was copied.
                    foreach (DocumentBase d in additionalDocsFromShortcuts)
                    {
                        foreach (DocumentBase dd in exportedDocs)
                        {
                            bool copied = false;
                            if (dd.Name.Equals(d.Name))
                            {
                                //copy here
                                try
                                {
                                    if (File.Exists(Path.Combine(methodologyLocation, dd.ID.ToString()) + ".htm"))
                                    {
                                        File.Copy(Path.Combine(methodologyLocation, dd.ID.ToString()) + ".htm",
                                            Path.Combine(methodologyLocation, d.ID.ToString()) + ".htm", false);
                                        copied = true;
                                    }
                                    if (File.Exists(Path.Combine(methodologyLocation, dd.ID.ToString()) + "_content.htm"))
                                    {
                                        File.Copy(Path.Combine(methodologyLocation, dd.ID.ToString()) + "_content.htm",
                                            Path.Combine(methodologyLocation, d.ID.ToString()) + "_content.htm", false);
                                        copied = true;

                                    }
                                }
                                catch { }
                                if (copied)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The form is closed right after the error is shown, and the remaining
                // methodologies are not processed.
                ErrorDisplay.ShowError(ex);
                this.DoClose();
            }
		}

		/// <summary>
		/// Writes leftnav.htm in three parts that stay in this order: writeHeader opens the SCRIPT
		/// block, the tree lines define one variable per folder, and writeFooter closes the block
		/// and calls initializeDocument. The tree is built in memory first, from the top-level
		/// document with shortcuts excluded.
		/// </summary>
		private void createLeftNav(Methodology m, string location)
		{
			StreamWriter sw=new StreamWriter(Path.Combine(location, "leftnav.htm"));
			sw=writeHeader(sw);
			DocumentBase docNode=DocumentController.GetTopLevelEx(m.ID, true);
			ExportContentNode tn=new ExportContentNode(docNode);
			tn.Nodes.AddRange(loadNodesEx(docNode, true));
			//folder directive for the root node
			sw.WriteLine("f"+docNode.ID.ToString()+" = gFld('"+scriptString(docNode.Name)+"', '"+docNode.ID.ToString()+".htm')");
			// xID stores the document ID on the folder object; the footer's loadSynchPage passes
			// an ID from the URL to findObj.
			sw.WriteLine("f"+docNode.ID.ToString()+".xID ="+docNode.ID.ToString());
			sw=scriptNodes(tn, sw, "f"+tn.NodeContent.ID.ToString());
			// Assigned last, after scriptNodes has defined and attached every folder.
			sw.WriteLine("foldersTree = f"+docNode.ID.ToString());
			sw=writeFooter(sw);
			sw.Close();
		}

		/// <summary>
		/// Works depth first. Each child that has children of its own becomes a folder variable
		/// named after its parent variable plus "f" and its ID, so names grow with depth, e.g.
		/// f100f200f300. Folders are declared before the parent's addChildren line that refers to
		/// them.
		/// </summary>
		private StreamWriter scriptNodes(ExportContentNode node, StreamWriter sw, string parentNode)
		{
			foreach(ExportContentNode tn in node.Nodes)
			{
				if(tn.Nodes.Count>0)
				{
					sw.WriteLine(parentNode+"f"+tn.NodeContent.ID.ToString()+" = gFld('"+scriptString(tn.NodeContent.Name)+"', '"+tn.NodeContent.ID.ToString()+".htm')");
					sw.WriteLine(parentNode+"f"+tn.NodeContent.ID.ToString()+".xID ="+tn.NodeContent.ID.ToString());
					sw=scriptNodes(tn, sw, parentNode+"f"+tn.NodeContent.ID.ToString());
				}
			}
			if(node.Nodes.Count>0)
			{
				// Prepare the string which will identify children of the current node in the underlying
				// JavaScript function call.
				string strChildrenList="([";
				string strIDAssignments="";
				// Example: under f100, a folder 200 and a leaf 300 give
				// f100.addChildren([f100f200,["Leaf", "300.htm"]]) and f100.children[1].xID = 300.
				// The index i counts folders too, so it matches the position in the children list.
				int i=0;
				foreach(ExportContentNode tn in node.Nodes)
				{
					if(tn.Nodes.Count>0)
					{
						strChildrenList+=parentNode+ "f" + tn.NodeContent.ID.ToString()+",";
					}
					else
					{
						strChildrenList+="[\""+scriptString(tn.NodeContent.Name)+"\", \"" +tn.NodeContent.ID.ToString()+".htm\"],";
						strIDAssignments+=parentNode+".children["+i.ToString()+"].xID = "+tn.NodeContent.ID.ToString()+Environment.NewLine;
					}
					++i;
				}
				// This block runs only when there is at least one child, so the list always ends
				// with a comma to remove.
				strChildrenList=strChildrenList.Substring(0, strChildrenList.Length-1);
				strChildrenList+="])";

				sw.WriteLine(parentNode+".addChildren"+strChildrenList);
				// One xID line per leaf; with no leaves this writes an empty line.
				sw.WriteLine(strIDAssignments);
			}
			return sw;
		}
		private static string scriptString(string text)
		{
			string html = WebUtility.HtmlEncode(text ?? "");
			StringBuilder sb = new StringBuilder(html.Length);
			foreach (char c in html)
			{
				if (c < 0x20 || c == '\'' || c == '"' || c == '\\' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
					sb.AppendFormat("\\u{0:x4}", (int)c);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Leaves the last SCRIPT block open so createLeftNav can write tree variables into it;
		/// writeFooter closes it.
		/// </summary>
		private StreamWriter writeHeader(StreamWriter sw)
		{
			sw.WriteLine("<HTML>");
			sw.WriteLine("<HEAD>");   
			sw.WriteLine("<TITLE>TreeView Demo: Dynamic Script that Reads from a Database</TITLE>");   
			sw.WriteLine("<STYLE>");   
			sw.WriteLine("BODY {");   
			sw.WriteLine("background-color: white;}");   
			sw.WriteLine("TD {");   
			sw.WriteLine("font-size: 10pt; ");   
			sw.WriteLine("font-family: verdana,helvetica; ");   
			sw.WriteLine("text-decoration: none;");   
			sw.WriteLine("white-space:nowrap;}");   
			sw.WriteLine("A {");   
			sw.WriteLine("text-decoration: none;");   
			sw.WriteLine("color: black}");   
			sw.WriteLine("</STYLE>");   
			sw.WriteLine("<SCRIPT src=\"ua.js\"></SCRIPT>");   
			sw.WriteLine("<SCRIPT src=\"ftiens4.js\"></SCRIPT>");   
			sw.WriteLine("<SCRIPT>");   
			sw.WriteLine("USETEXTLINKS = 1");   
			sw.WriteLine("STARTALLOPEN = 0");
			sw.WriteLine("PRESERVESTATE = 1");
			sw.WriteLine("ICONPATH = '' ");				
			sw.WriteLine("HIGHLIGHT = 1");
			return sw;
		}
		/// <summary>
		/// Closes the block opened by writeHeader and builds the tree in the body. The inline
		/// script reads the parent frame's query from three characters after '?'. So a frameset
		/// opened as 123456789_content.htm?a=123456789, the link form fixUpFileName writes, selects
		/// node 123456789 through loadSynchPage.
		/// </summary>
		private StreamWriter writeFooter(StreamWriter sw)
		{
			sw.WriteLine("function loadSynchPage(xID) ");
			sw.WriteLine("{");
			sw.WriteLine("var folderObj;");
			sw.WriteLine("docObj = parent.treeframe.findObj(xID);");
			sw.WriteLine("if (docObj) {");
			sw.WriteLine("docObj.forceOpeningOfAncestorFolders();");
			sw.WriteLine("parent.treeframe.clickOnLink(xID,docObj.link,'basefrm'); ");
			sw.WriteLine("parent.treeframe.document.body.scrollTop=docObj.navObj.offsetTop");
			sw.WriteLine("} ");
			sw.WriteLine("} ");
			
			sw.WriteLine("</SCRIPT>");
			sw.WriteLine("</HEAD>");
			sw.WriteLine("<BODY topmargin=\"16\" marginheight=\"16\">");
			sw.WriteLine("<SCRIPT type=\"text/javascript\">"); 
			sw.WriteLine("initializeDocument()");	
			sw.WriteLine("fullURL = parent.location.search");
			sw.WriteLine("var xxx = fullURL.substring(fullURL.indexOf('?') + 3, fullURL.length)");
			sw.WriteLine("if (xxx) {");
			sw.WriteLine("loadSynchPage(xxx);");
			sw.WriteLine("}");
			sw.WriteLine("</SCRIPT>");
			sw.WriteLine("<NOSCRIPT>");
			sw.WriteLine("A tree for site navigation will open here if you enable JavaScript in your browser.");
			sw.WriteLine("</NOSCRIPT>");
			sw.WriteLine("</BODY>");
			sw.WriteLine("</HTML>");
			return sw;
		}
		/// <summary>
		/// Writes a two-frame page with leftnav.htm in treeframe and rightContentName in basefrm;
		/// these are the frame names the footer script uses. Used for main.htm and for each
		/// document's ID_content.htm.
		/// </summary>
		private void createContentFile(string location, string title, string rightContentName, string filename)
		{
			StreamWriter sw=new StreamWriter(Path.Combine(location, filename));
		
			sw.WriteLine("<HTML>");
			sw.WriteLine ( " <HEAD>");
			sw.WriteLine("<TITLE>" + WebUtility.HtmlEncode(title) + "</TITLE>");
			sw.WriteLine("<SCRIPT>");
			sw.WriteLine("function op() {");
			sw.WriteLine("// This function is for folders that do not open pages themselves.");
			sw.WriteLine("// See the online instructions for more information.");
			sw.WriteLine("}");
			sw.WriteLine("</SCRIPT>");
			sw.WriteLine("</HEAD>");
			sw.WriteLine("<!-- You may make other changes, but do not change the names  -->");
			sw.WriteLine("<!-- of the frames (treeframe and basefrm).                   -->");
			sw.WriteLine("<FRAMESET cols=\"200,*\" onResize=\"if (navigator.family == 'nn4') window.location.reload()\"> ");
			sw.WriteLine("<FRAME src=\"leftnav.htm\" name=\"treeframe\"> ");
			sw.WriteLine("<FRAME src=\"" + rightContentName + "\" name=\"basefrm\"> ");
			sw.WriteLine("</FRAMESET> ");   
			sw.WriteLine("</HTML>");   
			sw.Close()  ;
		}
			
		/// <summary>
		/// Mirrors the document hierarchy recursively. A document with no children yields an empty
		/// array, which ends that branch.
		/// </summary>
		private ExportContentNode[] loadNodesEx(DocumentBase docNode, bool excludeShortcuts)
		{
			DocumentBaseCollection docs=docNode.GetChildren(excludeShortcuts);
			ExportContentNode[] nodes=new ExportContentNode[docs.Count];
			for(int j=0; j<docs.Count; j++)
			{
				nodes[j]=new ExportContentNode(docs[j]);
				nodes[j].Nodes.AddRange(loadNodesEx(docs[j], excludeShortcuts));
			}
			return nodes;
		}
		/// <summary>
		/// Copies an embedded resource to disk in 32 KB chunks, replacing any existing file. The
		/// name must match exactly: GetManifestResourceStream returns null for an unknown name, and
		/// Read then throws.
		/// </summary>
		private void streamFile(string resource, string outputFile)
		{
			Stream resourceStream=this.GetType().Assembly.GetManifestResourceStream(resource);
			//output the file
			Stream outputStream=new FileStream(outputFile, System.IO.FileMode.Create, System.IO.FileAccess.Write);

			//write the stream to our output file	
			byte[] cbuffer = new byte[32768];
			int iBytesRead;
			while ((iBytesRead = resourceStream.Read(cbuffer, 0, cbuffer.Length)) > 0)
			{
				outputStream.Write(cbuffer, 0, iBytesRead);
			}

			outputStream.Close();
		}

		/// <summary>
		/// Returns the Name of the first document with the given ID, or "Unknown" when none
		/// matches.
		/// </summary>
		private string getFileName(DocumentBaseCollection docs, int docid)
		{
			foreach (DocumentBase d in docs)
			{
				if (d.ID == docid)
				{
					return d.Name;
				}
			}
			return "Unknown";
		}

		/// <summary>
		/// Rewrites crossref markers in one line into plain links and reports the IDs it saw. Each
		/// marker must directly follow a nine-character ID; fewer than nine characters before a
		/// marker make Substring throw. The first docid is the file name without .htm, e.g.
		/// "123456789_content", and IDs repeat when a line repeats them.
		/// </summary>
		private string fixUpFileName(string fileName, string line, out ArrayList docids)
		{
			ArrayList outputDocids = new ArrayList();
			string thisFileID = fileName.Replace(".htm", "");
			outputDocids.Add(thisFileID);

			string matching = null;
			// One pass for each page whose anchors the line links to.
			while (line.IndexOf(",pm~#") != -1)
			{
				// Example: href="[[123456789,pm~#sec]]"> loses its brackets and becomes
				// href="123456789.htm#sec">. Each pass replaces every occurrence for that ID, so
				// the loop ends once all anchor links are rewritten.
				matching = line.Substring(line.IndexOf(",pm~#") - 9, 9);
				outputDocids.Add(matching);
				while (line.IndexOf("href=\"[[") != -1)
				{
					line = line.Replace("href=\"[[", "href=\"");
				}
				while (line.IndexOf("]]\">")!=-1)
				{
					line=line.Replace("]]\">", "\">");
				}
				while (line.IndexOf(matching + ",pm~#") != -1)
				{
					line = line.Replace(matching + ",pm~#", matching + ".htm#");
				}
			}
			// Whole-page links lose their brackets and keep a bare ",pm~" marker, which the ,pm~"
			// pass below turns into a frameset link. Example: href="[[123456789,pm~]]"> becomes
			// href="123456789,pm~"> and finally href="123456789_content.htm?a=123456789"
			// target="_top">.
			if (line.IndexOf(",pm~]]") != -1)
			{
				string foundid = line.Substring(line.IndexOf(",pm~]]") - 9, 9);
                outputDocids.Add(foundid);
				while (line.IndexOf("href=\"[[") != -1)
				{
					line = line.Replace("href=\"[[", "href=\"");
				}
				while (line.IndexOf("]]\">")!=-1)
				{
					line=line.Replace("]]\">", "\">");
				}
				while (line.IndexOf(",pm~]]") != -1)
				{
					line = line.Replace(",pm~]]", ",pm~");
				}
			}
			// The dot forms mirror the comma forms: ID.pm~# becomes ID.htm#, and ID.pm~" becomes
			// the same _content.htm?a= link with target _top, so the page opens as its frameset in
			// the whole window.
			while (line.IndexOf(".pm~#") != -1)
			{
				string foundid = line.Substring(line.IndexOf(".pm~#") - 9, 9);
                outputDocids.Add(foundid);
				line = line.Replace(foundid+".pm~#",foundid + ".htm#");
			}
			while (line.IndexOf(",pm~\"") != -1)
			{
				string foundid = line.Substring(line.IndexOf(",pm~\"") - 9, 9);
                outputDocids.Add(foundid);
				line = line.Replace(foundid + ",pm~\"", foundid + "_content.htm?a="+foundid+"\" target=\"_top\"");
			}
			while (line.IndexOf(".pm~\"") != -1)
			{
				string foundid = line.Substring(line.IndexOf(".pm~\"") - 9, 9);
                outputDocids.Add(foundid);
				line = line.Replace(foundid+".pm~\"", foundid + "_content.htm?a="+foundid+"\" target=\"_top\"");
			}
			docids = outputDocids;
			return line;
		}

		/// <summary>
		/// Reads the page behind each content frameset, not the frameset itself: for
		/// "123456789_content.htm" it opens "123456789.htm", which must exist or FileStream throws.
		/// Each fragment before a ".htm" match loses "_content" and is cut to its last nine
		/// characters. Example: &lt;a href="555555555_content.htm?a=555555555"&gt; yields
		/// "555555555". Fragments that are not IDs are kept and are dropped later by ExportMeths.
		/// </summary>
		private ArrayList locateEmbeddedDocids(string location)
		{
			ArrayList docids = new ArrayList();
			DirectoryInfo di = new DirectoryInfo(location);
			FileInfo[] files = di.GetFiles();
			foreach (FileInfo fi in files)
			{
				if (fi.Name.IndexOf("content.htm") != -1)
				{
					//read the file content
					string line = null;
					string fileName = fi.Name.Replace("_content", "");
					string fullFileName = Path.Combine(location, fileName);
					FileStream reader = new FileStream(fullFileName, FileMode.Open, FileAccess.Read);
					StreamReader fileReader = new StreamReader(reader);
					line = fileReader.ReadLine();
					while (line != null)
					{
						if (line.ToLower().IndexOf(".htm") != -1)
						{
							//highly probably that one of these is a crossref, so lets go
							string[] splitLine = Regex.Split(line, ".htm");
							for (int i = 0; i < splitLine.Length - 1; i++)
							{
								string cross = splitLine[i];
								cross = cross.Replace("_content", "");
								// A fragment shorter than a nine-digit ID, such as the one before
								// "<html", holds no ID.
								if (cross.Length >= 9)
									docids.Add(cross.Substring(cross.Length - 9));
							}
						}
						line = fileReader.ReadLine();
					}
					reader.Close();
					fileReader.Close();
				}
			}
			return docids;
		}

		/// <summary>
		/// Rewrites each file whose name contains ".htm", leftnav.htm and main.htm included, by
		/// streaming it line by line into a sibling file with "a" appended. The copy replaces the
		/// original only when a crossref line was rewritten; otherwise the copy is deleted. Returns
		/// every docid fixUpFileName reported.
		/// </summary>
		private ArrayList fixUpFileExtensions(DocumentBaseCollection docs, string location)
		{
			ArrayList embeddedDocs = new ArrayList();
			
			DirectoryInfo di = new DirectoryInfo(location);
			FileInfo[] files=di.GetFiles();
			foreach (FileInfo fi in files)
			{
				bool docChanged = false;
				if (fi.Name.IndexOf(".htm")!=-1)
				{
					//read the file content
					string line = null;
					string fullFileName = Path.Combine(location, fi.Name);
					FileStream reader = new FileStream(fullFileName, FileMode.Open, FileAccess.Read);
					StreamReader fileReader = new StreamReader(reader);
					FileStream newFileContent = new FileStream(fullFileName+"a", FileMode.Create, FileAccess.Write);
					StreamWriter fileWriter = new StreamWriter(newFileContent);

					line = fileReader.ReadLine();
					while (line != null)
					{
						ArrayList returnedDocIDs = new ArrayList();
						// A title of exactly "dorviza " in any case becomes the file's base name,
						// e.g. "123456789"; the whole line is lowercased when this happens.
						if (line.ToLower().IndexOf("<title>dorviza </title>") != -1)
						{
							line = line.ToLower().Replace("<title>dorviza </title>", "<title>" + Path.GetFileNameWithoutExtension(fi.Name)+"</title>");
						}
						if (line.ToLower().IndexOf(".pm~") != -1 || line.ToLower().IndexOf(",pm~") != -1)
						{
							//need to fix the crossrefs
							line = fixUpFileName(fi.Name, line, out returnedDocIDs);
							docChanged = true;
							embeddedDocs.AddRange(returnedDocIDs);
						}

						fileWriter.WriteLine(line);
						line = fileReader.ReadLine();
					}
					// Both streams are closed before Delete and Move, because open handles would
					// block those calls.
					reader.Close();
					fileWriter.Close();
					newFileContent.Close();
					if(docChanged)
					{
						//delete the old file
						File.Delete(fullFileName);
						File.Move(fullFileName + "a", fullFileName);
					}
					else
					{
                        File.Delete(fullFileName + "a");
                    }
				}
			}
			return embeddedDocs;
		}

		/// <summary>
		/// Puts a right-floated download link at the top of ID.htm, pointing at ID.ExportedFileExt
		/// and showing DownloadTemplate.gif. Uses the same write-to-"a"-then-swap pattern as
		/// fixUpFileExtensions; ID.htm must already exist.
		/// </summary>
		private void insertDownloadButton(Document d, string location)
		{
            string methodologyLocation = location;
			string fullFileName=Path.Combine(methodologyLocation, d.ID.ToString()+ ".htm");
			string line=null;
			FileStream reader=new FileStream(fullFileName, FileMode.Open, FileAccess.Read);
			StreamReader fileReader=new StreamReader(reader);
			FileStream newFileContent=new FileStream(fullFileName+"a", FileMode.Create, FileAccess.Write);
			StreamWriter fileWriter=new StreamWriter(newFileContent);

			fileWriter.WriteLine("<div style=\"float:right;\"><a href=\""+d.ID.ToString()+"."+d.ExportedFileExt+ "\"><img src=\"DownloadTemplate.gif\" border=\"0\"></a></div>");
			line=fileReader.ReadLine();
			while(line!=null)
			{
				fileWriter.WriteLine(line);
				line=fileReader.ReadLine();
			}
			fileReader.Close();
			reader.Close();
			fileWriter.Close();
			newFileContent.Close();
			//delete the old file
			File.Delete(fullFileName);
			File.Move(fullFileName + "a", fullFileName);
		}

		/// <summary>
		/// Returns the full list so ExportMeths can tell which referenced IDs belong to this
		/// methodology and which pages can be copied for outside references.
		/// </summary>
		private DocumentBaseCollection exportToWeb(Methodology m, string location)
		{
			DocumentBaseCollection allDocs = DocumentController.ListForMethodology(m.ID);
			exportDocCollectionToWeb(allDocs, location);
			return allDocs;
		}

		/// <summary>
		/// Only documents with ShortcutID -1 get files; for each, ID_content.htm frames ID.htm
		/// beside the nav tree. With export content, a "doc" extension is exported and converted
		/// into ID.htm. Any other extension has its stored bytes written into ID.htm behind a
		/// stylesheet link before the file itself is exported. Both paths then get a download
		/// button.
		/// </summary>
		private void exportDocCollectionToWeb(DocumentBaseCollection coll, string location)
		{
			foreach (DocumentBase d in coll)
			{
				if (d.ShortcutID == -1)
				{
					createContentFile(location, d.Name, d.ID.ToString() + ".htm", d.ID.ToString() + "_content.htm");

					Document curDoc = DocumentController.GetDocument(d.ID, true);
					// A page whose template can't be exported goes out as a page without one, so
					// that its file is there.
					bool exported = false;
					if (((DocumentBase)curDoc).HasExportContent)
					{
						try
						{
							if (curDoc.ExportedFileExt.ToLower().Equals("doc"))
							{
                                string exportedFileLocation = Path.Combine(location, ((DocumentBase)curDoc).ID.ToString() + "." + curDoc.ExportedFileExt);
                                DocumentController.ExportDocument(curDoc, exportedFileLocation);
                                // This step must produce ID.htm. insertDownloadButton opens it
                                // with FileMode.Open and throws if it is missing, and the page is
                                // then written as one without a template.
                                Utilities.SaveContentForExport(curDoc, exportedFileLocation, Path.Combine(location, ((DocumentBase)curDoc).ID.ToString() + ".htm"));

								insertDownloadButton(curDoc, location);
							}							
							else //.htm or .txt
							{
								//just write the content
								StreamWriter sw = new StreamWriter(Path.Combine(location, curDoc.ID.ToString() + ".htm"));
								// The link line is written and the StreamWriter closed first; the
								// raw content bytes are then appended through a FileStream, so no
								// text encoding is applied to them.
								sw.WriteLine ( "<link rel=\"stylesheet\" href=\"styles.css\" type=\"text/css\">");
								sw.Close();
								FileStream exportedContent = new FileStream(Path.Combine(location, curDoc.ID.ToString() + ".htm"), FileMode.Append);
                                if (curDoc.Content != null)
								{
									exportedContent.Write(curDoc.Content, 0, curDoc.Content.Length);
								}
								exportedContent.Close();
								string exportedFileLocation = Path.Combine(location, curDoc.ID.ToString() + "." + curDoc.ExportedFileExt);
								DocumentController.ExportDocument(curDoc, exportedFileLocation);	
								insertDownloadButton(curDoc, location);
							}				
							exported = true;
						}
						catch (Exception ex)
						{
							// Errors are only traced; exported stays false, so the fallback below
							// rewrites ID.htm.
							System.Diagnostics.Trace.WriteLine(ex.ToString());
						}
					}
					if (!exported)
					{
						//just write the content
						StreamWriter sw = new StreamWriter(Path.Combine(location, curDoc.ID.ToString() + ".htm"));
						// The StreamWriter recreates ID.htm, replacing whatever a failed export
						// left, so the page holds just the stylesheet link and the stored content.
						sw.WriteLine ( "<link rel=\"stylesheet\" href=\"styles.css\" type=\"text/css\">");
						sw.Close();
						FileStream exportedContent = new FileStream(Path.Combine(location, curDoc.ID.ToString() + ".htm"), FileMode.Append);
                        if (curDoc.Content != null)
						{
							exportedContent.Write(curDoc.Content, 0, curDoc.Content.Length);
						}
						exportedContent.Close();

					}
				}
			}
		}

		/// <summary>
		/// Copies files first, then subfolders, recursively. File.Copy does not overwrite, so a
		/// file already at the destination throws and ends the export; ExportMeths avoids this by
		/// recreating the methodology folder first.
		/// </summary>
		private void CopyFolder(string sourceFolder, string destFolder)
		{
			if (!Directory.Exists(destFolder))
				Directory.CreateDirectory(destFolder);
			string[] files = Directory.GetFiles(sourceFolder);
			foreach (string file in files)
			{
				string name = Path.GetFileName(file);
				string dest = Path.Combine(destFolder, name);
				File.Copy(file, dest);
			}
			string[] folders = Directory.GetDirectories(sourceFolder);
			foreach (string folder in folders)
			{
				string name = Path.GetFileName(folder);
				string dest = Path.Combine(destFolder, name);
				CopyFolder(folder, dest);
			}
		}
		/// <summary>
		/// Runs on the worker thread after ExportMeths returns, including after its error path;
		/// DoClose moves the close to the UI thread.
		/// </summary>
		private void finishMethExport(IAsyncResult ar)
		{			
			DoClose();
		}
	}


    /// <summary>
    /// A TreeNode whose text is the document name and which carries the DocumentBase in
    /// NodeContent. createLeftNav and loadNodesEx use it to hold the hierarchy that scriptNodes
    /// turns into script.
    /// </summary>
    public class ExportContentNode : TreeNode
    {
        private DocumentBase _doc;

        /// <summary>
        /// Leaves NodeContent null; scriptNodes reads ID and Name from NodeContent, so it needs the
        /// value set.
        /// </summary>
        public ExportContentNode()
            : base()
        {

        }

        public ExportContentNode(DocumentBase doc)
            : base(doc.Name)
        {
            this._doc = doc;
        }

        public DocumentBase NodeContent
        {
            get { return _doc; }
            set { _doc = value; }
        }


    }



}
