using System;
using Microsoft.Office.Interop.Word;
using System.Reflection;
using System.Globalization;
using System.Web;
using System.Web.Security;
using Ixbeto.DORVIZA;
using Ixbeto.DORVIZA.Data;
using Ixbeto.DORVIZA.Config;
using System.IO;
using System.Text.RegularExpressions;
using System.Data;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Summary description for Utilities.
	/// </summary>
	[System.Security.Permissions.StrongNameIdentityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
    public class Utilities
    {
        /// <summary>
        /// Separators for strings packed by entry and then by field; SplitByString takes such
        /// multi-character separators.
        /// </summary>
        public const string EntryDivider = "~~||";
        public const string FieldDivider = "~|";

            #region Methods

            /// <summary>
            /// Determines if the content variable is HTML based on the presence of the MIME-Version: 1.0 text
            /// </summary>
            /// <param name="content"></param>
            /// <returns></returns>
            public static bool IsContentMHTML(string content)
			{
				// Null counts as not MHTML rather than throwing.
				if(content == null)
					return false;
				else
					return (content.IndexOf("MIME-Version: 1.0") != -1);
			}

			/// <summary>
			/// Returns a Microsoft.Office.Interop.Word.WdSaveFormat for HTML documents depending on the version of word that is passed
			/// </summary>
			/// <returns></returns>
			public static WdSaveFormat GetWordHTMLSaveFormat(ApplicationClass word)
			{
				// Version "9.0" gets plain HTML; every other version, including unparsable ones,
				// gets a single-file web archive.
				if(word.Version == "9.0")
					return WdSaveFormat.wdFormatHTML;
				else
					return WdSaveFormat.wdFormatWebArchive;
			}

			/// <summary>
			/// Determines if Word running on the machine is 2007.
			/// </summary>
			/// <returns></returns>
			public static bool IsWord2007Installed()
			{
                // Starts a separate Word instance just to read its version and then quits it. Any
                // failure, such as Word missing, yields false.
                try
                {
                    bool isInstalled = false;
                    var testWord = new ApplicationClass();
                    isInstalled = testWord.Version == "12.0";
                    object missingValue = Missing.Value;
                    testWord.Quit(ref missingValue, ref missingValue, ref missingValue);
                    return isInstalled;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            public static bool IsWord2007Installed(ApplicationClass word)
            {
                return (word.Version == "12.0");
            }

            public static bool IsWord2010InstalledPlus()
            {
                ApplicationClass testWord = null;
                try
                {
                    bool isInstalled = false;
                    testWord = new ApplicationClass();
                    // Word writes its version with a dot, whatever the user's culture.
                    isInstalled = Convert.ToDecimal(testWord.Version, CultureInfo.InvariantCulture) >= 14;
                    object missingValue = Missing.Value;
                    testWord.Quit(ref missingValue, ref missingValue, ref missingValue);
                    return isInstalled;
                }
                catch (Exception)
                {
                    // The Word that was started is quit on this path too.
                    object missingValue = Missing.Value;
                    if (testWord != null)
                        testWord.Quit(ref missingValue, ref missingValue, ref missingValue);
                    return false;
                }
            }
            /// <summary>
            /// Uses a Word instance the caller already owns and does not quit it.
            /// </summary>
            public static bool IsWord2010InstalledPlus(ApplicationClass word)
            {
                try
                {
                    decimal wordVersion = Convert.ToDecimal(word.Version, CultureInfo.InvariantCulture);
                    return wordVersion >= 14;
                }
                catch (Exception)
                {

                    return false;
                }
            }

        /// <summary>
        /// Determines if Word running on the machine is 2007 or later.
        /// </summary>
        /// <returns></returns>
        public static bool IsWord2007InstalledPlus()
			{
            ApplicationClass testWord = null;
            try
            {
                bool isInstalled = false;
                testWord = new ApplicationClass();
                isInstalled = Convert.ToDecimal(testWord.Version, CultureInfo.InvariantCulture) >= 12;
                object missingValue = Missing.Value;
                testWord.Quit(ref missingValue, ref missingValue, ref missingValue);
                return isInstalled;
            }
            catch (Exception)
            {
                // The Word that was started is quit on this path too.
                object missingValue = Missing.Value;
                if (testWord != null)
                    testWord.Quit(ref missingValue, ref missingValue, ref missingValue);
                return false;
            }
        }

        public static bool IsWord2007InstalledPlus(ApplicationClass word)
        {
            try
            {
                decimal wordVersion = Convert.ToDecimal(word.Version, CultureInfo.InvariantCulture);
                return wordVersion >= 12;
            }
            catch (Exception)
            {
                
                return false;
            }
        }

        /// <summary>
        /// Returns the proper WdSaveFormat for saving Word Documents.
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        public static WdSaveFormat GetWordDocumentSaveFormat(ApplicationClass word)
			{
                // Both branches return the same format, so the version test has no effect.
                if (word.Version == "12.0")
                    return WdSaveFormat.wdFormatDocument;
                else
                    return WdSaveFormat.wdFormatDocument;
            }

			/// <summary>
			/// Converts the file located at the filename parameter specified to Word 97 format and returns the converted bytes.
			/// </summary>
			/// <param name="filename"></param>
			/// <returns></returns>
			public static byte[] ConvertImportDocumentToWord97Format(string filename)
			{

				// Only Word version "12.0" triggers conversion. Any other version returns the
				// file's bytes unchanged.
				byte[] newContent = null;
				object missingValue = Missing.Value;
                var word = new ApplicationClass();

				//if Word 2007 isn't installed just return all the original bytes
				if(word.Version != "12.0")
				{
                    word.Quit( ref missingValue, ref missingValue, ref missingValue );
                    word = null;
                    // Dropping the reference and forcing finalizers releases the COM wrappers so
                    // the Word process can exit.
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    return GetFileBytes(filename);
				}

				//create a Word Temp file we'll use to save the file down in Word97 format
				string wordTempFile = Path.ChangeExtension( Path.Combine( Settings.DORVIZATempFilePath, Guid.NewGuid().ToString() ) , ".doc" );

				object oFileName = filename;
				object wordSaveFormat = GetWordDocumentSaveFormat(word);
				// Opens the source read-only and invisible, so the imported file is never changed.
				object wordDocReadOnly = true;  //read only
				object wordDocVisible = false;
				object oSaveAs = wordTempFile;

				try
				{
                    Microsoft.Office.Interop.Word.Document doc = word.Documents.Open2000(ref oFileName, ref missingValue, ref missingValue, ref wordDocVisible, ref missingValue, ref missingValue,
                                                            ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref wordDocReadOnly);  //save to new file
                    ((_Document)doc).SaveAs2000(ref oSaveAs, ref wordSaveFormat, ref missingValue, ref missingValue, ref wordDocVisible, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue);
                    ((_Document)doc).Close(ref missingValue, ref missingValue, ref missingValue);
                    word.Quit(ref missingValue, ref missingValue, ref missingValue);
                    word = null;
                    GC.WaitForPendingFinalizers();
                    GC.Collect();

				}
				catch
				{
                    // Quits Word before rethrowing so a failed open or save leaves no Word process
                    // running.
                    if (word != null) word.Quit(ref missingValue, ref missingValue, ref missingValue);
                    GC.WaitForPendingFinalizers();
                    GC.Collect();

					//clean up the connections
					throw;
				}

				// The temp copy is read back and then deleted; if the read throws, the temp file
				// stays behind.
				newContent = GetFileBytes( wordTempFile );
				
				File.Delete( wordTempFile );

                return newContent;
            }

			/// <summary>
			/// Returns the byte array for a file
			/// </summary>
			/// <param name="filename"></param>
			/// <returns></returns>
			public static byte[] GetFileBytes(string filename)
			{
				byte[] newBytes = null;

				// Reads the whole file into memory. Files of 2 GB or more overflow
				// Convert.ToInt32.
				using(FileStream fs = File.OpenRead(filename))
				{
					BinaryReader reader = new BinaryReader(fs);
					newBytes = reader.ReadBytes(Convert.ToInt32(fs.Length));
				}

				return newBytes;
			}

			/// <summary>
			/// Saves down content for export to HTML format
			/// </summary>
			/// <param name="content"></param>
			/// <param name="filename"></param>
			/// <param name="htmlFile"></param>
			public static void SaveContentForExport(Document doc, string filename, string htmlFile)
			{
                // Writes filename to htmlFile as filtered HTML. The doc parameter is not used
                // here.
                ApplicationClass word = new ApplicationClass();
				object missingValue = Missing.Value;
				object lobjFileName = filename;
                object oSaveAs = htmlFile;
				object oFormat = WdSaveFormat.wdFormatHTML;
                object wordDocReadOnly = true;  //read only
                object wordDocVisible = false;

                try
                {
                    Microsoft.Office.Interop.Word.Document wordDoc = word.Documents.Open2000(ref lobjFileName, ref missingValue, ref missingValue, ref wordDocVisible, ref missingValue, ref missingValue,
                                                            ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref wordDocReadOnly);  //save to new file
                    ((_Document)wordDoc).SaveAs2000(ref oSaveAs, ref oFormat, ref missingValue, ref missingValue, ref wordDocVisible, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue);
                    ((_Document)wordDoc).Close(ref missingValue, ref missingValue, ref missingValue);
                    word.Quit(ref missingValue, ref missingValue, ref missingValue);
                    word = null;
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
                catch
                {
                    if (word != null) word.Quit(ref missingValue, ref missingValue, ref missingValue);
                    GC.WaitForPendingFinalizers();
                    GC.Collect();

                    //clean up the connections
                    throw;
                }
            }

			/// <summary>
			/// Converts the document to HTML and saves it back to the database
			/// </summary>
			/// <param name="doc"></param>
			public static void SaveExportContentAsHTML(Document doc, string filename)
			{
                ApplicationClass word = new ApplicationClass();
				var wordVersion = word.Version;
				object missingValue = Missing.Value;

				//object file name
				object lobjFileName = filename;

                // The output goes to the temp folder under the source's base name. For example,
                // "C:\in\Plan.doc" becomes "<temp>\Plan.htm".
                object oSaveAs = Path.ChangeExtension(Path.Combine(Settings.DORVIZATempFilePath, Path.GetFileNameWithoutExtension(filename)), ".htm");
				object oFormat = GetWordHTMLSaveFormat(word);
				object wordDocReadOnly = true;  //read only
				object wordDocVisible = false;
                

				try
				{
					Microsoft.Office.Interop.Word.Document wordDoc = word.Documents.Open2000( ref lobjFileName, ref missingValue, ref missingValue, ref wordDocVisible, ref missingValue, ref missingValue,
                                                    ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref wordDocReadOnly);  //save to new file
                    ((_Document)wordDoc).SaveAs2000(ref oSaveAs, ref oFormat, ref missingValue, ref missingValue, ref wordDocVisible, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue, ref missingValue);
                    ((_Document)wordDoc).Close(ref missingValue, ref missingValue, ref missingValue);
                    word.Quit(ref missingValue, ref missingValue, ref missingValue);
                    word = null;
                    GC.WaitForPendingFinalizers();
                    GC.Collect();

					//if word 2000, we need to move all the files in the new directory that Word just created into the resources folder, then replace the filenames in the html file to point to that new directory
					if ( wordVersion == "9.0")
					{
						// Waits one second before touching the files Word just wrote.
						System.Threading.Thread.Sleep(1000);
						//move the resources to the resources folder
						string newFileResources = Path.Combine( Path.GetDirectoryName(oSaveAs.ToString()), Path.GetFileNameWithoutExtension(oSaveAs.ToString()) + "_files");
						if(Directory.Exists( newFileResources ))
						{
							string[] filePaths = Directory.GetFiles(newFileResources);

							string newFolder = Path.Combine( Settings.UserHtmlResourcesPath , doc.ID.ToString());
							if(!Directory.Exists( newFolder ))
								Directory.CreateDirectory( newFolder );

							foreach(string file in filePaths)
							{
								// Overwrites any earlier resource files with the same name.
								File.Copy( file, Path.Combine( newFolder, Path.GetFileName(file)), true);
							}
						}

						//resave the files with the resource updated paths
						byte[] newBytes = null;
						using(FileStream fs = File.OpenRead(oSaveAs.ToString()))
						{
							BinaryReader reader = new BinaryReader(fs);
							newBytes = reader.ReadBytes(Convert.ToInt32(fs.Length));

							// The HTML is decoded and re-encoded as ASCII, so any non-ASCII
							// character becomes '?'.
							string contentValue = System.Text.Encoding.ASCII.GetString( newBytes );
							string replacement = "Resources/" + doc.ID.ToString();
							string whatToReplace = Path.GetFileNameWithoutExtension(oSaveAs.ToString()) + "_files";
							
							//Encode the " " characters as they come into the browser
							string encodedSpace = whatToReplace.Replace(" ", "%20");
							contentValue = Regex.Replace(contentValue , Regex.Escape(encodedSpace) , replacement);

							fs.Close();
							
							//save the content to the document object
							doc.Content = System.Text.Encoding.ASCII.GetBytes( contentValue );
							DocumentController.SaveDocument(doc);

							//delete this and the resources file we made in the above step
							File.Delete( oSaveAs.ToString() );
							if(Directory.Exists( newFileResources ))
								Directory.Delete(newFileResources, true);
						}
					}
					else	//later versions, just save back to the database
					{
						// Later versions produce a single web archive, so its bytes are stored as
						// they are.
						byte[] newBytes = null;
						using(FileStream fs = File.OpenRead(oSaveAs.ToString()))
						{
							BinaryReader reader = new BinaryReader(fs);
							newBytes = reader.ReadBytes(Convert.ToInt32(fs.Length));
							fs.Close();
							
							//save the content to the document object
							doc.Content = newBytes;
							DocumentController.SaveDocument(doc);

							//delete the file we made in the above step
							File.Delete( oSaveAs.ToString() );
						}
	
					}
				}
				catch
				{
					if( word != null ) word.Quit(ref missingValue, ref missingValue, ref missingValue);
                    GC.WaitForPendingFinalizers();
                    GC.Collect();

					//clean up the connections
					throw;
				}
            }

			/// <summary>
			/// Ouput a list of Office documents to be used in Open dialogs.
			/// </summary>
			/// <returns></returns>
			public static string OfficeDocumentsForOpenDialog()
			{
				// Filter string for an Open dialog, written as description|pattern pairs.
				return "All MS Office files (*.doc, *.xls, *.ppt, *.docx, *.xlsx, *.pptx)|*.doc;*.xls;*.ppt;*.docx;*.xlsx;*.pptx|Word documents (*.doc, *.docx)|*.doc;*.docx|Excel files (*.xls, *.xlsx)|*.xls;*.xlsx|PowerPoint presentations (*.ppt, *.pptx)|*.ppt;*.pptx";
			}

			/// <summary>
			/// Determines if Microsoft Word is registered
			/// </summary>
			/// <returns></returns>
			public static bool IsMSWordInstalled()
			{
			    // When the setting disables Office editors, Word reports as absent even if
			    // installed.
			    if (!Settings.UseOfficeEditors)
                {
                    return false;
                }
                else
                {
                    // Presence is judged only by the Word.Application ProgID key under
                    // HKEY_CLASSES_ROOT. The key is never closed.
                    Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Word.Application");
                    if (k == null)
                        return false;
                    else
                        return true;
                }
			}

			/// <summary>
			/// Determines if Microsoft Excel is registered
			/// </summary>
			/// <returns></returns>
			public static bool IsMSExcelInstalled()
			{
                if (!Settings.UseOfficeEditors)
                {
                    return false;
                }
                else
                {
                    Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("Excel.Application");
                    if (k == null)
                        return false;
                    else
                        return true;
                }
            }

			/// <summary>
			/// Determines if Microsoft PowerPoint is registered
			/// </summary>
			/// <returns></returns>
			public static bool IsMSPowerPointInstalled()
			{
                if (!Settings.UseOfficeEditors)
                {
                    return false;
                }
                else
                {
                    Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("PowerPoint.Application");
                    if (k == null)
                        return false;
                    else
                        return true;
                }
            }

            /// <summary>
            /// Full users may always export. Trial users may export only the three named pages, or
            /// any user-editable document with ID above 100000396.
            /// </summary>
            public static bool IsExportValid(Document doc, bool isTrial)
            {
                bool isOK = false;

                if (!isTrial)
                {
                    isOK = true;
                }
                else
                {
                    // The file name is matched case-insensitively; a null FileName throws.
                    switch (doc.FileName.ToLower())
                    {
                        case "business case.htm":
                        case "feasibility study.htm":
                        case "project charter.htm":
                            isOK = true;
                            break;
                    }
                }

                if (!isOK)
                {
                    isOK = (doc.IsUserEditable && doc.ID > 100000396);
                }

                return isOK;
            }

            #region overloaded version of split function
            /// <summary>
            /// Splits on a whole string. With no match, the result is an array holding the original
            /// string.
            /// </summary>
            public static string[] SplitByString(string originalString, string split)
            {
                int lenSplit = split.Length;

                if (originalString.IndexOf(split) == -1)
                {
                    string[] ret = new string[1];
                    ret[0] = originalString;
                    return ret;
                }

                int count = 0;
                int pos = 0;
                // Room for one separator position per character, which is the most possible.
                int[] sepPos = new int[originalString.Length + 1];

                while (pos < originalString.Length)
                {
                    int i = originalString.IndexOf(split, pos);

                    if (i != -1)
                    {
                        sepPos[count++] = i;
                        pos = i + lenSplit;
                    }
                    else
                    {
                        pos = originalString.Length;
                    }
                }

                string[] parts = new string[count + 1];
                count--;
                parts[0] = originalString.Substring(0, sepPos[0]);
                for (int i = 0; i < count; i++)
                    parts[i + 1] = originalString.Substring(sepPos[i] + lenSplit, sepPos[i + 1] - sepPos[i] - lenSplit);

                // The last part is the text after the final separator and may be empty.
                parts[count + 1] = originalString.Substring(sepPos[count] + lenSplit);

                return parts;
            }

            #endregion
        #endregion
    }
}
