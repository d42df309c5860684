/*
 * Keeps the per-user settings of the application in one Setting object, stored as XML in
 * UserData.xml under the local application data folder for the company and product. The static
 * constructor, and the initSettings call at the top of each wrapper property, load that object
 * once; when the file is missing or cannot be parsed, defaults are created and written instead.
 * Each wrapper setter changes one value and then rewrites the whole file through a fresh
 * SettingsSerializer. Static helpers lay out the user database, resource folder and stylesheet
 * paths on first run or when the user moves them, look for data left by earlier versions, copy
 * template files, and build or parse OLE DB connection strings from the stored provider and paths.
 * SetFirstRun or SetUpBasePath must run before helpers such as CopyStylesheets or
 * GetResourcesPath, because those helpers read the paths these two fill in.
 */
using System;
using System.Web;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection;

namespace Ixbeto.DORVIZA.Config
{
    /// <summary>
    /// Only code in an assembly signed with the strong name that carries this public key can link
    /// to Settings. A LinkDemand is checked against the immediate caller when that caller is
    /// compiled just in time, not on every call.
    /// </summary>
    [System.Security.Permissions.StrongNameIdentityPermission(
        System.Security.Permissions.SecurityAction.LinkDemand, 
        PublicKey="002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
    public class Settings
    {
        //Singleton instance variable
        private static Setting _instance = null;
        /// <summary>
        /// _basePath starts as the default folder set by initSettings, and SetUpBasePath moves it.
        /// It lives only in memory, so each new process starts from the default folder again. The
        /// Setting object held in _instance carries every stored value and is null only until
        /// initSettings first runs.
        /// </summary>
        private static string _basePath = "";
        /// <summary>
        /// Set once by initSettings to UserData.xml in the default base folder. SetUpBasePath does
        /// not change it, so the settings file stays in the same place even after the data moves
        /// elsewhere.
        /// </summary>
        private static string _configPath = "";

        /// <summary>
        /// The edition is held only in memory. It is not part of Setting, so it is never written to
        /// UserData.xml and starts as Unknown in every run until it is assigned through
        /// ProductEdition. HomeDocumentID branches on it.
        /// </summary>
        private static ProductEdition _prodEdition = ProductEdition.Unknown;

        //defines the tab save type constants
        public const string TAB_SAVE_TYPE_STANDARD = "STANDARD";
        /// <summary>
        /// TabSaveType takes one of these four strings. New settings start with
        /// TAB_SAVE_TYPE_STANDARD, and the TabSaveType setter stores any string without checking it
        /// against this list.
        /// </summary>
        public const string TAB_SAVE_TYPE_MINIMUM = "MINIMUM";
        public const string TAB_SAVE_TYPE_LATEST = "LATEST";
        public const string TAB_SAVE_TYPE_STATIC = "STATIC";

        /// <summary>
        /// The nine characters \ / : * ? " &lt; &gt; | that Windows rejects in file names, held as
        /// an array suited to String.IndexOfAny.
        /// </summary>
        public readonly static char[] InvalidFilenameCharacters = "\\/:*?\"<>|".ToCharArray();
        
        /// <summary>
        /// The static constructor runs once, before the first static method or property of Settings
        /// is used. UserData.xml is therefore loaded or created before any wrapper property runs,
        /// and the initSettings call inside each property then returns at once.
        /// </summary>
        static Settings()
        {
            initSettings();
        }
        
        /// <summary>
        /// Returns immediately once _instance is set, so it is cheap to call on every property
        /// access. On the first call it builds the base folder path, creates the folder, and loads
        /// or creates UserData.xml inside it.
        /// </summary>
        public static void initSettings()
        {
            if (_instance != null)
                return;
            
            // The base folder is LocalApplicationData\CompanyName\ProductName, built from the
            // Application company and product names. CreateDirectory leaves an existing folder
            // untouched.
            _basePath = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), 
                Application.CompanyName);
            _basePath = System.IO.Path.Combine(_basePath, Application.ProductName);
			
            Directory.CreateDirectory(_basePath);
            _configPath = System.IO.Path.Combine(_basePath, "UserData.xml");
            
            // A placeholder Setting is assigned only because the SettingsSerializer constructor
            // takes an instance. The result of CreateInstance or ReadConfig replaces it a few
            // lines below.
            _instance = new Setting();
            SettingsSerializer serializer = new SettingsSerializer(_instance, _configPath);
            
            // If the file is missing, defaults are written and read back. If it exists, it is
            // parsed; ReadConfig returns null when the XML cannot be deserialized, and the next
            // check then replaces the unreadable content with fresh defaults.
            if (!File.Exists(_configPath))
                _instance = serializer.CreateInstance();
            else
                _instance = serializer.ReadConfig();

            if (_instance == null)
                _instance = serializer.CreateInstance();
			
            // Writing the loaded object back at once normalizes the file. Elements missing from an
            // older file are filled from the Setting field initializers and written out, and
            // elements Setting does not know are not written back.
            serializer.UpdateConfig(_instance);
            // The serializer keeps no file open between calls, because UpdateConfig and ReadConfig
            // each close their own stream.
            serializer.Dispose();
        }

        /// <summary>
        /// This repoints the user database, resource folder and stylesheets at newPath.
        /// DORVIZATempFilePath deliberately stays under local application data. Each assignment goes
        /// through a property setter, so the XML file is rewritten five times.
        /// </summary>
        public static void SetUpBasePath(string newPath)
        {
            _basePath = newPath;
            // The static _basePath field and the persisted DORVIZAAppDataPath are set together.
            // HasStandaloneDatabase and RenameStandAloneDatabase read _basePath, while
            // GetMappedPath reads DORVIZAAppDataPath.
            Settings.DORVIZAAppDataPath = _basePath;
            Settings.UserDatasourcePath = Path.Combine(_basePath, "DORVIZAUser.dat");

			// UserHtmlResourcesPath is assigned before the two stylesheets because their paths are
			// built by reading it back. For example, newPath D:\Data gives
			// D:\Data\Resources\editstyles.css and D:\Data\Resources\styles.css. Unlike
			// SetFirstRun, this method does not create the Resources folder.
			Settings.UserHtmlResourcesPath = Path.Combine(_basePath, "Resources"); 
			Settings.EditDefaultStylesheet = Path.Combine(Settings.UserHtmlResourcesPath, "editstyles.css");
			Settings.ViewDefaultStylesheet = Path.Combine(Settings.UserHtmlResourcesPath, "styles.css");

            Settings.DORVIZATempFilePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                                     Application.CompanyName), Application.ProductName);
        }

        /// <summary>
        /// Looks only in the current _basePath, so after SetUpBasePath it checks the new folder. It
        /// does not consult UserDatasourcePath, which may name a different file.
        /// </summary>
        public static bool HasStandaloneDatabase()
        {
            return File.Exists(Path.Combine(_basePath, "DORVIZAUser.dat"));
        }

        /// <summary>
        /// Copies every file and subfolder of Src into Dst recursively. Files with the same name
        /// are overwritten, and other files already in Dst are left in place. Src must exist,
        /// because GetFileSystemEntries is called on it.
        /// </summary>
        private static void copyDirectory( string Src, string Dst )
        {
            // A trailing separator is needed because child paths below are built by plain
            // concatenation. Dst C:\New\Resources and entry a.png then give C:\New\Resources\a.png
            // rather than C:\New\Resourcesa.png.
            if(Dst[Dst.Length - 1] != Path.DirectorySeparatorChar) 
                Dst += Path.DirectorySeparatorChar;

            if(!Directory.Exists(Dst)) 
                Directory.CreateDirectory(Dst);

            String[] Files = Directory.GetFileSystemEntries( Src );
            foreach( string Element in Files ) 
            {
                    // Directory.Exists tells subfolders apart from files. A subfolder recurses
                    // under the same name inside Dst, and the recursive call creates that folder
                    // on entry.
                    if(Directory.Exists(Element)) 
                        copyDirectory(Element, Dst+Path.GetFileName(Element));
                    else 
                        File.Copy(Element, Dst+Path.GetFileName(Element), true);
            }
        }

        /// <summary>
        /// Moves the user data to newLocation by copying it there and then renaming the originals:
        /// the old Resources folder becomes ResourcesSave and the old DORVIZAUser.dat becomes
        /// DORVIZAUser_Save.dat, so nothing is deleted. newLocation must already exist, because
        /// File.Copy does not create folders.
        /// </summary>
        public static void CopyExistingDatabaseToNewLocation(string newLocation)
        {
            // The copy overwrites any DORVIZAUser.dat already at newLocation.
            File.Copy(Path.Combine(_basePath, "DORVIZAUser.dat"),
                Path.Combine(newLocation, "DORVIZAUser.dat"), true);

            // CreateDirectory leaves an existing Resources folder as it is. Files already in it
            // stay unless a copied file with the same name overwrites them.
            Directory.CreateDirectory(Path.Combine(newLocation, "Resources"));
            copyDirectory(Path.Combine(_basePath, "Resources"),
                Path.Combine(newLocation, "Resources"));

            // Directory.Move throws if ResourcesSave already exists in the old folder. In that
            // case the database and resource copies made above remain in newLocation, but the
            // paths are not switched.
            Directory.Move(Path.Combine(_basePath, "Resources"), Path.Combine(_basePath, "ResourcesSave"));

            // The rename must run before SetUpBasePath. Both use _basePath, and the rename has to
            // act on the old folder, not on newLocation.
            Settings.RenameStandAloneDatabase();
            Settings.SetUpBasePath(newLocation);
        }

        /// <summary>
        /// This renames DORVIZAUser.dat in the current _basePath to DORVIZAUser_Save.dat. File.Move
        /// throws if the target name is already present.
        /// </summary>
        public static void RenameStandAloneDatabase()
        {
            File.Move(Path.Combine(_basePath, "DORVIZAUser.dat"), Path.Combine(_basePath, "DORVIZAUser_Save.dat"));
        }

        //Applies the path given against the provided root and replaces / with \
        public static string GetMappedPath(string root, string path)
        {
            // Rooted paths such as C:\x\a.png or \x\a.png are returned untouched, without
            // decoding. Only relative paths are decoded, checked for a scheme and mapped.
            if (!Path.IsPathRooted(path)) {
                // Relative paths may arrive URL-encoded, so %20 becomes a space, and a plus sign
                // also becomes a space, before the path is used.
                path = HttpUtility.UrlDecode(path);
                // Any decoded text that contains "://" is returned as decoded, with no slash
                // conversion and no root combined.
                if (path.IndexOf("://") > -1) {
                    return path;
                }
                // Forward slashes become backslashes, so Resources/12/a.png turns into
                // Resources\12\a.png before it is combined with the root.
                path = path.Replace("/", @"\");

                // An empty root means the path is relative to DORVIZAAppDataPath. For example, root
                // "" and "Resources\12\a.png" give DORVIZAAppDataPath\Resources\12\a.png. A null root
                // is not treated as empty.
                if (root == "") {
                    return Path.Combine(Settings.DORVIZAAppDataPath, path);
                } else {
                    // If decoding produced a rooted path, for example an encoded drive letter,
                    // Path.Combine returns that path alone and ignores root.
                    return Path.Combine(root, path);	
                }
            } else {
                return path;
            }
        }

        /// <summary>
        /// The name has minute resolution, in the form "DORVIZA yyyyMMddHHmm.pmb". Two backups made
        /// within the same minute get the same name.
        /// </summary>
        public static string CreateBackupName()
        {
            // DateTime.Now is local time, so the stamp follows the machine clock and time zone.
            // The file name contains a space before the stamp.
            string dtName = System.DateTime.Now.ToString("yyyyMMddHHmm");
            return string.Format("DORVIZA {0}.pmb", dtName);
        }

        /// <summary>
        /// Returns the resource folder of one document; for example, docID 12 gives
        /// UserHtmlResourcesPath\12. The folder is not created here.
        /// </summary>
        public static string GetResourcesDir(int docID)
        {
            return Path.Combine(UserHtmlResourcesPath, docID.ToString());
        }

        /// <summary>
        /// Works like GetResourcesDir with the file name appended. fileName is used as given, so a
        /// rooted fileName makes Path.Combine return fileName itself rather than a path under
        /// Resources.
        /// </summary>
        public static string GetResourcesPath(int docID, string fileName)
        {
            string strFilePath = Path.Combine(UserHtmlResourcesPath, docID.ToString());
            strFilePath = Path.Combine(strFilePath, fileName);
            return strFilePath;
        }

        /// <summary>
        /// Returns the relative form of the path and keeps only the file-name part of fileName; for
        /// example, docID 12 and C:\Pictures\a.png give Resources\12\a.png. GetMappedPath with an
        /// empty root resolves such a path against DORVIZAAppDataPath, which SetFirstRun and
        /// SetUpBasePath set to the folder that holds Resources.
        /// </summary>
        public static string GetResourcesPathRelative(int docID, string fileName)
        {
            string strFilePath = Path.Combine("Resources", docID.ToString());
            strFilePath = Path.Combine(strFilePath, Path.GetFileName(fileName));
            return strFilePath;
        }

        /// <summary>
        /// The empty database is expected next to the template database. If DatasourcePath has no
        /// folder part, as with the "DORVIZA.dat" default, the result is the bare relative name
        /// "DORVIZA-empty.dat".
        /// </summary>
        public static string GetEmptyDBPath()
        {
            string filePath = Path.GetDirectoryName(Settings.DatasourcePath);

            return Path.Combine(filePath, "DORVIZA-empty.dat");
        }        

        /// <summary>
        /// Sets the data paths for the current user and reports, through three out flags, the state
        /// the user database was left in. The method moves files but never copies the template or
        /// imports anything itself. Outcomes: ForceTemplateData gives copyTemplateRequired; an
        /// existing DORVIZAUser.dat gives all flags false; UpdateCore with an older database gives
        /// importDBRequired and dbCompressionRequired; an older database without UpdateCore gives
        /// dbCompressionRequired only; no older database gives copyTemplateRequired.
        /// </summary>
        public static void SetFirstRun(string exePath, Assembly assembly, out bool importDBRequired, out bool copyTemplateRequired, out bool dbCompressionRequired)
        {
            // Assigned first because an out parameter must be set on every return path, and only
            // the two branches that reuse an older database change it.
            dbCompressionRequired = false;
            // Each assignment through a Settings property below rewrites UserData.xml, so this
            // block writes the file several times in a row.
            Settings.DORVIZATempFilePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                Application.CompanyName), Application.ProductName);
            // The template database is expected next to the executable; for example, exePath
            // C:\App\x.exe gives C:\App\DORVIZA.dat.
            Settings.DatasourcePath = Path.Combine(Path.GetDirectoryName(exePath), "DORVIZA.dat");
            // _basePath is the default folder here unless SetUpBasePath ran earlier in the same
            // process. A moved location stored in DORVIZAAppDataPath is overwritten by this line.
            Settings.DORVIZAAppDataPath = _basePath;
            Settings.UserDatasourcePath = Path.Combine(_basePath, "DORVIZAUser.dat");
			
            Settings.UserHtmlResourcesPath = Path.Combine(_basePath, "Resources"); 
            // Only the Resources folder is created here. It has to exist before the branch further
            // down that may delete it and move an older one into its place.
            if (!Directory.Exists(Settings.UserHtmlResourcesPath)) {
                Directory.CreateDirectory(Settings.UserHtmlResourcesPath); 
            }
			
			Settings.EditDefaultStylesheet = Path.Combine(Settings.UserHtmlResourcesPath, "editstyles.css");
			Settings.ViewDefaultStylesheet = Path.Combine(Settings.UserHtmlResourcesPath, "styles.css");
			
            importDBRequired = false;
            copyTemplateRequired = false;
            
            // Stays false when the assembly carries no ProductConfigAttribute.
            bool updateCore = false;

            //Determine the default OPERATION behaviour, can still be overriden
            ProductConfigAttribute prodAttribute = Attribute.GetCustomAttribute(assembly, 
                typeof(ProductConfigAttribute), false) as ProductConfigAttribute;
            
            // GetCustomAttribute with inherit false returns null when the assembly has no
            // ProductConfigAttribute, and in that case neither of its switches applies.
            if (prodAttribute != null)
            {
                updateCore = prodAttribute.UpdateCore;
                
                //force overwrite if necessary
                if (prodAttribute.ForceTemplateData)
                {
					// Forced template data returns before the check for an existing database, so
					// even a DORVIZAUser.dat that is already present is reported as needing the
					// template copy.
					importDBRequired = false;
					copyTemplateRequired = true;
                    return;    
                }   
            }

            //Overwrite will have exited by this point if required

            //If the databse already exists then exit
            if (File.Exists(Settings.UserDatasourcePath))
                return;

            //If there is an existing database and resource somewhere then use it
            // to prevent updates wiping out existing data

            string latestDB = FindLatestDB();
            
            // With UpdateCore, an older database found by FindLatestDB is moved to
            // UserDatasourcePath and flagged for import. The resource folders are left alone in
            // this branch.
            if (updateCore) //Update the core but leave the existing data
            {	
                // latestDB is an DORVIZAUser.dat in a version-named subfolder of the base folder.
                if (latestDB != null)
                {
                    FileInfo oldDB = new FileInfo(latestDB);
                    // Full paths are compared case-insensitively, as Windows compares them, so a
                    // database that is already at UserDatasourcePath is not moved.
                    if (oldDB.FullName.ToLower() != Settings.UserDatasourcePath.ToLower()) {
                        oldDB.MoveTo(Settings.UserDatasourcePath);
                    }

                    importDBRequired = true;
					copyTemplateRequired = false;
                    dbCompressionRequired = true;
                }
                else
                {
                    // UpdateCore is set but no older database exists anywhere, so the caller is
                    // told to use the template.
                    copyTemplateRequired = true;
                    importDBRequired = false;
                }
                return;
            }

            // Without UpdateCore, an older database is reused as it is: it is moved into place and
            // flagged only for compression, not for import.
            if (latestDB != null)
            {
                FileInfo oldDB = new FileInfo(latestDB);
                if (oldDB.FullName.ToLower() != Settings.UserDatasourcePath.ToLower()) {
                    oldDB.MoveTo(Settings.UserDatasourcePath);
                }

                // FindLatestResources searches the roaming application data folder, while
                // FindLatestDB searches the local one, so the resources may come from a different
                // version folder than the database.
                string latestResources = FindLatestResources();
                if (latestResources != null && latestResources != string.Empty &&
                    latestResources.ToLower() != Settings.UserHtmlResourcesPath.ToLower()) {

                    // The Resources folder created above is deleted with all its content before
                    // the older one is moved in, because Directory.Move needs a destination that
                    // does not exist yet.
                    Directory.Delete(Settings.UserHtmlResourcesPath, true);
                    Directory.Move(latestResources, Settings.UserHtmlResourcesPath);
                }

                importDBRequired = false;
                copyTemplateRequired = false;
                dbCompressionRequired = true;

                return;
            }

            // No older database was found anywhere, so the caller is told to copy the template.
            importDBRequired = false;
            copyTemplateRequired = true;
        }

        /// <summary>
        /// Turns all eleven optional-warning flags back off. Each assignment rewrites UserData.xml,
        /// so the file is written eleven times. These are the same eleven flags that
        /// AnyDialogsSupressed checks, so that method returns false afterwards.
        /// </summary>
        public static void ResetOptionalWarnings()
        {
            Settings.IgnoreDeleteChildPagesWarning = false;
            Settings.IgnoreDuplicateMethodologyWarning = false;
            Settings.IgnoreRestoreRestartWarning = false;
            Settings.IgnoreDeleteMethodologyWarning = false;
            Settings.IgnoreMovePagesWarning = false;
            Settings.IgnoreExportSuccessful = false;
            Settings.IgnoreImportSuccessful = false;
            Settings.IgnoreBackupSuccessful = false;
            Settings.IgnoreAddToFavouritesSuccessful = false;
            Settings.IgnoreSaveTabsNag = false;
            Settings.IgnoreNewMethodologyHint = false;
        }

        /// <summary>
        /// Returns true when any of the eleven optional-warning flags is set. Each read goes
        /// through its wrapper property and therefore through initSettings.
        /// </summary>
        public static bool AnyDialogsSupressed()
        {
            return IgnoreDeleteChildPagesWarning ||
                IgnoreDuplicateMethodologyWarning ||
                IgnoreRestoreRestartWarning ||
                IgnoreDeleteMethodologyWarning ||
                IgnoreExportSuccessful ||
                IgnoreImportSuccessful ||
                IgnoreBackupSuccessful ||
                IgnoreAddToFavouritesSuccessful||
                IgnoreSaveTabsNag ||
                IgnoreMovePagesWarning ||
                IgnoreNewMethodologyHint;
        }

        /// <summary>
        /// Returns the full path of DORVIZAUser.dat in the highest-versioned subfolder of the
        /// product's local data folder that holds one, or null when none does. The folder of the
        /// running version is included in the search.
        /// </summary>
        public static string FindLatestDB()
        {
            // LocalUserAppDataPath ends in a folder named after the application version, so its
            // parent is the product folder, with one subfolder per version.
            DirectoryInfo ourDataDir = new DirectoryInfo(Application.LocalUserAppDataPath);

            DirectoryInfo exeDataDir = ourDataDir.Parent;
            
            Version latestVersion = null;
            string latestDBPath = null;

            foreach (DirectoryInfo d in exeDataDir.GetDirectories())
            {
                FileInfo[] dbFile = d.GetFiles("DORVIZAUser.dat");

                if (dbFile.Length > 0)
                {
                    // Folder names are parsed with new Version, so every subfolder that holds the
                    // database must be named in version form, such as 2.1.0.0.
                    Version newVersion = new Version(d.Name);

                    if ((newVersion != null) && (latestVersion == null))
                        latestVersion = newVersion;

                    if ((latestVersion != null) && (newVersion != null) && (latestVersion <= newVersion))
                    {
                        latestVersion = newVersion;
                        latestDBPath = dbFile[0].FullName;
                    }
                }
            }

            return latestDBPath;
        }

        /// <summary>
        /// Works like FindLatestDB but looks for Resources folders, starting from the roaming
        /// UserAppDataPath instead of the local path. The running version's own folder is skipped,
        /// and null means no other Resources folder was found.
        /// </summary>
        public static string FindLatestResources()
        {
            DirectoryInfo ourDataDir = new DirectoryInfo(Application.UserAppDataPath);
            DirectoryInfo exeDataDir = ourDataDir.Parent;
            
            Version latestVersion = null;
            string latestResourcesPath = null;

            foreach (DirectoryInfo d in exeDataDir.GetDirectories())
            {
                // Names are compared case-insensitively, so the running version's folder is
                // skipped whatever its case on disk.
                if (d.Name.ToLower() == ourDataDir.Name.ToLower())
                    continue;
                
                // A plain name used as the search pattern matches only a direct child folder named
                // Resources.
                DirectoryInfo[] resourcesDir = d.GetDirectories("Resources"); 

                if (resourcesDir.Length > 0)
                {
                    Version newVersion = new Version(d.Name);

                    if ((newVersion != null) && (latestVersion == null))
                        latestVersion = newVersion;

                    if ((latestVersion != null) && (newVersion != null) && (latestVersion <= newVersion))
                    {
                        latestVersion = newVersion;
                        latestResourcesPath = resourcesDir[0].FullName;
                    }
                }
            }

            return latestResourcesPath;
        }

        /// <summary>
        /// Replaces the user database with the template. File.Delete does not throw when the file
        /// is missing, so this also works when no user database exists yet.
        /// </summary>
        public static void OverwriteTemplateDB()
        {
            File.Delete(Settings.UserDatasourcePath);
            File.Copy(DatasourcePath, UserDatasourcePath, true);
        }

        /// <summary>
        /// Copies the template database to the user path and replaces any existing user database
        /// there.
        /// </summary>
        public static void CopyTemplateDB()
        {
            File.Copy(DatasourcePath, UserDatasourcePath, true);
        }

        /// <summary>
        /// Copies the files named by the two stylesheet settings, editstyles.css and styles.css
        /// after SetFirstRun, from the executable's folder to the configured stylesheet paths,
        /// overwriting existing files. The stylesheet settings and the target Resources folder must
        /// already be in place.
        /// </summary>
        public static void CopyStylesheets(string exePath)
        {
            string exeDir = Path.GetDirectoryName(exePath);
            string editFile = Path.GetFileName(Settings.EditDefaultStylesheet);
            string viewFile = Path.GetFileName(Settings.ViewDefaultStylesheet);
            editFile = Path.Combine(exeDir, editFile);
            viewFile = Path.Combine(exeDir, viewFile);
            File.Copy(editFile, Settings.EditDefaultStylesheet, true);
            File.Copy(viewFile, Settings.ViewDefaultStylesheet, true);
        }

        #region --- Serialization methods ---------------------------------

        /// <summary>
        /// Writes the whole current Setting to UserData.xml through a fresh serializer.
        /// FileMode.Create truncates the file first, so none of the old content is kept.
        /// </summary>
        public static void updateConfig()
        {
            SettingsSerializer serializer = new SettingsSerializer(_instance, _configPath);
            serializer.UpdateConfig(_instance);
            serializer.Dispose();
        }

        /// <summary>
        /// Builds a connection string for any database file from the stored provider and the fixed
        /// options. Single quotes are doubled so the quoted value stays intact; for example,
        /// C:\it's\x.dat becomes Data source='C:\it''s\x.dat'.
        /// </summary>
        public static string ConstructExternalConnString(string path)
        {
            return string.Format("Provider={0};Data source='{1}';{2}", 
                _instance.DataProvider,
                path.Replace("'", "''"),
                _instance.DataOptions);
        }

        /// <summary>
        /// Uses the same format for the template database in DatasourcePath. unquote reverses the
        /// quoting when such a string is parsed back.
        /// </summary>
        private static string constructConnString(Setting settings)
        {
            return string.Format("Provider={0};Data source='{1}';{2}", 
                settings.DataProvider,
                settings.DatasourcePath.Replace("'", "''"),
                settings.DataOptions);
        }

        /// <summary>
        /// Uses the same format for the user database in UserDatasourcePath.
        /// </summary>
        private static string constructUserConnString(Setting settings)
        {
            return string.Format("Provider={0};Data source='{1}';{2}", 
                settings.DataProvider,
                settings.UserDatasourcePath.Replace("'", "''"),
                settings.DataOptions);
        }
        
        /// <summary>
        /// Only the provider and data source keys are kept; other keys are ignored. Every segment
        /// between semicolons must contain '=', so a trailing ';' or an empty segment throws. Text
        /// after a second '=' in a segment is dropped. A data source quoted as the getters write
        /// it is stored unquoted.
        /// </summary>
        private static void deconstructConnString(string conn, Setting setting)
        {
            // Each segment, such as Data source='C:\x.dat', is split at '=' into the key data
            // source and the value 'C:\x.dat'.
            string[] props = conn.Split(';');
            foreach (string vals in props)
            {
                string[] keyval = vals.Split('=');
                // Only the key is lowercased, and it is not trimmed. Provider and provider both
                // match, but a space after the ';' prevents a match.
                string key = keyval[0].ToLower();
                string val = keyval[1];

                switch (key) {
                    case "provider":
                        setting.DataProvider = val;
                        break;
                    case "data source":
                        setting.DatasourcePath = unquote(val);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Undoes the quoting of constructConnString: the surrounding quotes go, and doubled quotes
        /// are single again.
        /// </summary>
        private static string unquote(string val)
        {
            // A value shorter than two characters, or one not wrapped in quotes, comes back
            // unchanged. For example, 'a''b' gives a'b, while C:\x.dat stays as it is.
            if (val.Length > 1 && val.StartsWith("'") && val.EndsWith("'"))
                return val.Substring(1, val.Length - 2).Replace("''", "'");
            return val;
        }

        /// <summary>
        /// Mirrors deconstructConnString but writes the data source into UserDatasourcePath instead
        /// of DatasourcePath. DataProvider is shared, so either setter changes the provider used in
        /// both connection strings.
        /// </summary>
        private static void deconstructUserConnString(string conn, Setting setting)
        {
            string[] props = conn.Split(';');
            foreach (string vals in props)
            {
                string[] keyval = vals.Split('=');
                string key = keyval[0].ToLower();
                string val = keyval[1];

                switch (key) {
                    case "provider":
                        setting.DataProvider = val;
                        break;
                    case "data source":
                        setting.UserDatasourcePath = unquote(val);
                        break;
                }
            }
        }


        #endregion

        #region --- Public properties ---------------------------------

        /// <summary>
        /// A plain in-memory accessor. Unlike the wrappers below, it neither loads nor writes
        /// UserData.xml.
        /// </summary>
        public static ProductEdition ProductEdition
        {
           get{ 
			   return _prodEdition;
           }
           set {
				_prodEdition = value;
           }
        }

		/// <summary>
		/// The three file extensions are fixed in code and are not stored settings.
		/// </summary>
		public static string DORVIZAFileExtension 
		{
			get {
				return ".pm~";
			}
		}

		public static string MPMMMHTMLFileExtension 
		{
			get {
				return ".mht";
			}
		}

		public static string OldDORVIZAFileExtension 
		{
			get {
				return ".mpm";
			}
		}

		#endregion
		
        #region --- Getter/Setter methods ---------------------------------

        /// <summary>
        /// Most wrappers in this region follow one pattern: initSettings makes sure _instance is
        /// loaded, the getter reads the value, and the setter changes it and rewrites all of
        /// UserData.xml. Writes are not batched, so n assignments mean n full writes of the file.
        /// </summary>
        public static bool IsBannerVisible
        {
           get{ 
                Settings.initSettings();
                return _instance.IsBannerVisible;
           }
           set{ 
                Settings.initSettings();
                _instance.IsBannerVisible = value;
                Settings.updateConfig();
           }
        }

        public static bool IsRelatedDocsVisible
        {
           get{ 
                Settings.initSettings();
                return _instance.IsRelatedDocsVisible;
           }
           set{ 
                Settings.initSettings();
                _instance.IsRelatedDocsVisible = value;
                Settings.updateConfig();
           }
        }

        public static bool IsPageSummaryVisible
        {
           get{ 
                Settings.initSettings();
                return _instance.IsPageSummaryVisible;
           }
           set{ 
                Settings.initSettings();
                _instance.IsPageSummaryVisible = value;
                Settings.updateConfig();
           }
        }

        public static bool IgnoreDuplicateMethodologyWarning
        {
           get{ 
                Settings.initSettings();
                return _instance.IgnoreDuplicateMethodologyWarning;
           }
           set{ 
                Settings.initSettings();
                _instance.IgnoreDuplicateMethodologyWarning = value;
                Settings.updateConfig();
           }
        }

        public static bool IgnoreRestoreRestartWarning
        {
           get{ 
                Settings.initSettings();
                return _instance.IgnoreRestoreRestartWarning;
           }
           set{ 
                Settings.initSettings();
                _instance.IgnoreRestoreRestartWarning = value;
                Settings.updateConfig();
           }
        }

        public static bool DisplayOneTreeviewBranch
        {
           get{ 
                Settings.initSettings();
                return _instance.DisplayOneTreeviewBranch;
           }
           set{ 
                Settings.initSettings();
                _instance.DisplayOneTreeviewBranch = value;
                Settings.updateConfig();
           }
        }

        public static bool IgnoreDeleteChildPagesWarning
        {
           get{ 
                Settings.initSettings();
                return _instance.IgnoreDeleteChildPagesWarning;
           }
           set{ 
                Settings.initSettings();
                _instance.IgnoreDeleteChildPagesWarning = value;
                Settings.updateConfig();
           }
        }

        public static bool IgnoreSaveTabsNag
        {
            get
            {
                Settings.initSettings();
                return _instance.IgnoreSaveTabsNag;
            }
            set
            {
                Settings.initSettings();
                _instance.IgnoreSaveTabsNag = value;
                Settings.updateConfig();
            }
        }

        public static bool IsBrandingApplied
        {
            get
            {
                Settings.initSettings();
                return _instance.IsBrandingApplied;
            }
            set
            {
                Settings.initSettings();
                _instance.IsBrandingApplied = value;
                Settings.updateConfig();
            }
        }

        public static bool UseOfficeEditors
        {
            get
            {
                Settings.initSettings();
                return _instance.UseOfficeEditors;
            }
            set
            {
                Settings.initSettings();
                _instance.UseOfficeEditors = value;
                Settings.updateConfig();
            }
        }

        /// <summary>
        /// Any string is accepted; the TAB_SAVE_TYPE_ constants list the values defined in this
        /// class.
        /// </summary>
        public static string TabSaveType
        {
            get
            {
                Settings.initSettings();
                return _instance.TabSaveType;
            }
            set
            {
                Settings.initSettings();
                _instance.TabSaveType = value;
                Settings.updateConfig();
            }
        }

        public static string TabDisplay
        {
            get
            {
                Settings.initSettings();
                return _instance.TabDisplay;
            }
            set
            {
                Settings.initSettings();
                _instance.TabDisplay = value;
                Settings.updateConfig();
            }
        }

        public static string UserFileExportPath
        {
           get{ 
                Settings.initSettings();
                return _instance.UserFileExportPath;
           }
           set{ 
                Settings.initSettings();
                _instance.UserFileExportPath = value;
                Settings.updateConfig();
           }
        }

        public static string UserBrowseOfficePath
        {
           get{
                Settings.initSettings();
                return _instance.UserBrowseOfficePath;
           }
           set{ 
                Settings.initSettings();
                _instance.UserBrowseOfficePath = value;
                Settings.updateConfig();
           }
        }

        /// <summary>
        /// The wrapper name differs from the stored property: it reads and writes
        /// Setting.UserBrowseHtmlPath, which is also the element name in the XML.
        /// </summary>
        public static string UserHtmlBrowsePath
        {
           get{ 
                Settings.initSettings();
                return _instance.UserBrowseHtmlPath;
           }
           set{ 
                Settings.initSettings();
                _instance.UserBrowseHtmlPath = value;
                Settings.updateConfig();
           }
        }

        public static string UserBrowseImagesPath
        {
           get{ 
                Settings.initSettings();
                return _instance.UserBrowseImagesPath;
           }
           set{ 
                Settings.initSettings();
                _instance.UserBrowseImagesPath = value;
                Settings.updateConfig();
           }
        }

        /// <summary>
        /// Builds the whole connection string for the template database on each read, from
        /// DataProvider, DatasourcePath and the fixed DataOptions. Assigning a string keeps only
        /// its provider and data source keys; any other options in it are lost, because DataOptions
        /// is not stored.
        /// </summary>
        public static string Datasource
        {
           get{ 
                Settings.initSettings();
                return constructConnString(_instance);
           }
           set{ 
                initSettings();
                deconstructConnString(value, _instance);
                updateConfig();
           }
        }

        /// <summary>
        /// Works like Datasource but for the user database. Assigning it also sets DataProvider,
        /// which Datasource shares.
        /// </summary>
        public static string UserDatasource
        {
           get{ 
                Settings.initSettings();
                return constructUserConnString(_instance);
           }
           set{ 
                initSettings();
                deconstructUserConnString(value, _instance);
                updateConfig();
           }
        }

        /// <summary>
        /// Holds the path only, without the provider. SetFirstRun places it next to the executable,
        /// and CreateInstance starts it as the bare name DORVIZA.dat.
        /// </summary>
        public static string DatasourcePath
        {
           get{ 
                Settings.initSettings();
                return _instance.DatasourcePath;
           }
           set{ 
                Settings.initSettings();
                _instance.DatasourcePath = value;
                Settings.updateConfig();
           }
        }

        public static string UserDatasourcePath
        {
           get{ 
                Settings.initSettings();
                return _instance.UserDatasourcePath;
           }
           set{ 
                Settings.initSettings();
                _instance.UserDatasourcePath = value;
                Settings.updateConfig();
           }
        }

        /// <summary>
        /// Not derived from the base path: the Setting field initializer, SetFirstRun and
        /// SetUpBasePath all set it to LocalApplicationData\CompanyName\ProductName.
        /// </summary>
        public static string DORVIZATempFilePath
        {
           get{ 
                Settings.initSettings();
                return _instance.DORVIZATempFilePath;
           }
           set{ 
                Settings.initSettings();
                _instance.DORVIZATempFilePath = value;
                Settings.updateConfig();
           }
        }

        /// <summary>
        /// GetMappedPath resolves relative resource paths against this value when it is given an
        /// empty root.
        /// </summary>
        public static string DORVIZAAppDataPath
        {
           get{ 
                Settings.initSettings();
                return _instance.DORVIZAAppDataPath;
           }
           set{ 
                Settings.initSettings();
                _instance.DORVIZAAppDataPath = value;
                Settings.updateConfig();
           }
        }

        /// <summary>
        /// CreateInstance writes new settings with this flag set to true, and no code in this class
        /// sets it back to false.
        /// </summary>
        public static bool IsFirstRun
        {
           get{ 
                Settings.initSettings();
                return _instance.IsFirstRun;
           }
           set{ 
                Settings.initSettings();
                _instance.IsFirstRun = value;
                Settings.updateConfig();
           }
        }

        /// <summary>
        /// New settings start at 0 for the window width, height and position.
        /// </summary>
        public static int AppWidth
        {
           get{ 
                Settings.initSettings();
                return _instance.AppWidth;
           }
           set{ 
                Settings.initSettings();
                _instance.AppWidth = value;
                Settings.updateConfig();
           }
        }

        public static int AppHeight
        {
           get{ 
                Settings.initSettings();
                return _instance.AppHeight;
           }
           set{ 
                Settings.initSettings();
                _instance.AppHeight = value;
                Settings.updateConfig();
           }
        }

        public static int AppY
        {
           get{ 
                Settings.initSettings();
                return _instance.AppY;
           }
           set{ 
                Settings.initSettings();
                _instance.AppY = value;
                Settings.updateConfig();
           }
        }

        public static int AppX
        {
           get{ 
                Settings.initSettings();
                return _instance.AppX;
           }
           set{ 
                Settings.initSettings();
                _instance.AppX = value;
                Settings.updateConfig();
           }
        }

        public static int DefaultDORVIZATestID
        {
           get{ 
                Settings.initSettings();
                return _instance.DefaultDORVIZATestID;
           }
           set{ 
                Settings.initSettings();
                _instance.DefaultDORVIZATestID = value;
                Settings.updateConfig();
           }
        }

        public static int MyDORVIZA_MethodologyID
        {
           get{ 
                Settings.initSettings();
                return _instance.MyDORVIZA_MethodologyID;
           }
           set{ 
                Settings.initSettings();
                _instance.MyDORVIZA_MethodologyID = value;
                Settings.updateConfig();
           }
        }

        public static int SystemMethodologyID
        {
           get{ 
                Settings.initSettings();
                return _instance.SystemMethodologyID;
           }
           set{ 
                Settings.initSettings();
                _instance.SystemMethodologyID = value;
                Settings.updateConfig();
           }
        }

        public static int HistoryPageCount
        {
           get{ 
                Settings.initSettings();
                return _instance.HistoryPageCount;
           }
           set{ 
                Settings.initSettings();
                _instance.HistoryPageCount = value;
                Settings.updateConfig();
           }
        }

        /// <summary>
        /// Three IDs are stored, and the in-memory edition picks one. Professional and Enterprise
        /// use HomeDocumentID_PRO (default 100000217), Standard uses HomeDocumentID_STD, and every
        /// other edition, Unknown included, uses HomeDocumentID_EDU (both of these default to
        /// 100000001). Before ProductEdition is assigned, reads and writes go to the EDU value.
        /// </summary>
        public static int HomeDocumentID
        { //100000217
            get
            {
                Settings.initSettings();

                if ((_prodEdition == ProductEdition.Professional )||(_prodEdition==ProductEdition.Enterprise))
                {
                    return _instance.HomeDocumentID_PRO;
                }
                else if(_prodEdition == ProductEdition.Standard) {
                   return _instance.HomeDocumentID_STD ;
                }
                else {
                   return _instance.HomeDocumentID_EDU ;
                }
            }
            // The setter picks the field by the same rule as the getter, so a value written under
            // one edition is not seen under another. For example, setting 5 while the edition is
            // Standard leaves the PRO value at 100000217.
            set
            {
                Settings.initSettings();

                if ((_prodEdition == ProductEdition.Professional )||(_prodEdition==ProductEdition.Enterprise))
                {
                    _instance.HomeDocumentID_PRO = value;
                }
                else if(_prodEdition == ProductEdition.Standard)
                {
                    _instance.HomeDocumentID_STD = value;
                }
                else {
                    _instance.HomeDocumentID_EDU = value;
                }

                Settings.updateConfig();
            }
        }
        
        public static int DefaultMethodologyID
        {
           get{ 
                Settings.initSettings();
                return _instance.DefaultMethodologyID;
           }
           set{ 
                Settings.initSettings();
                _instance.DefaultMethodologyID = value;
                Settings.updateConfig();
           }
        }

        /// <summary>
        /// The base of GetResourcesDir and GetResourcesPath. SetFirstRun and SetUpBasePath set it
        /// to the Resources folder under the base path; new settings start with an empty string.
        /// </summary>
        public static string UserHtmlResourcesPath
        {
           get{ 
                Settings.initSettings();
                return _instance.UserHtmlResourcesPath;
           }
           set{ 
                Settings.initSettings();
                _instance.UserHtmlResourcesPath = value;
                Settings.updateConfig();
           }
        }

        public static string UserRecentPages
        {
           get{ 
                Settings.initSettings();
                return _instance.UserRecentPages;
           }
           set{ 
                Settings.initSettings();
                _instance.UserRecentPages = value;
                Settings.updateConfig();
           }
        }

        /// <summary>
        /// Stored as a single string that starts as 0,20 from the field initializer. No code in
        /// this class parses it.
        /// </summary>
        public static string HiddenMethodologies
        {
           get{ 
                Settings.initSettings();
                return _instance.HiddenMethodologies;
           }
           set{ 
                Settings.initSettings();
                _instance.HiddenMethodologies = value;
                Settings.updateConfig();
           }
        }

        public static string UserFavourites
        {
           get{ 
                Settings.initSettings();
                return _instance.UserFavourites;
           }
           set{ 
                Settings.initSettings();
                _instance.UserFavourites = value;
                Settings.updateConfig();
           }
        }

        public static string EditDefaultStylesheet
        {
           get{ 
                Settings.initSettings();
                return _instance.EditDefaultStylesheet;
           }
           set{ 
                Settings.initSettings();
                _instance.EditDefaultStylesheet = value;
                Settings.updateConfig();
           }
        }

        public static string ViewDefaultStylesheet
        {
           get{ 
                Settings.initSettings();
                return _instance.ViewDefaultStylesheet;
           }
           set{ 
                Settings.initSettings();
                _instance.ViewDefaultStylesheet = value;
                Settings.updateConfig();
           }
        }

        public static string TempRestorePath
        {
           get{ 
                Settings.initSettings();
                return _instance.TempRestorePath;
           }
           set{ 
                Settings.initSettings();
                _instance.TempRestorePath = value;
                Settings.updateConfig();
           }
        }

        public static bool DeleteChildPagesByDefault
        {
           get{ 
                Settings.initSettings();
                return _instance.DeleteChildPagesByDefault;
           }
           set{ 
                Settings.initSettings();
                _instance.DeleteChildPagesByDefault = value;
                Settings.updateConfig();
           }
        }

        /// <summary>
        /// New settings start with the three panel sizes at -1 and the splitter ratio at 0.5, taken
        /// from the Setting field initializers.
        /// </summary>
        public static int MethodologyManagerPanelWidth 
        {
           get{ 
			   Settings.initSettings();
			   return _instance.MethodologyManagerPanelWidth;
           }
           set{ 
				Settings.initSettings();
				_instance.MethodologyManagerPanelWidth = value;
				Settings.updateConfig();
           }
        }

        public static int PageInfoPanelWidth 
        {
           get{ 
			   Settings.initSettings();
			   return _instance.PageInfoPanelWidth;
           }
           set{ 
				Settings.initSettings();
				_instance.PageInfoPanelWidth = value;
				Settings.updateConfig();
           }
        }

        public static int PageInfoPanelHeight 
        {
           get{ 
			   Settings.initSettings();
			   return _instance.PageInfoPanelHeight;
           }
           set{ 
				Settings.initSettings();
				_instance.PageInfoPanelHeight = value;
				Settings.updateConfig();
           }
        }

        public static double PageInfoSplitterRatio 
        {
           get{ 
			   Settings.initSettings();
			   return _instance.PageInfoSplitterRatio;
           }
           set{ 
				Settings.initSettings();
				_instance.PageInfoSplitterRatio = value;
				Settings.updateConfig();
           }
        }

        public static bool IgnoreNewMethodologyHint
        {
            get
            {
                Settings.initSettings();
                return _instance.IgnoreNewMethodologyHint;
            }
            set
            {
                Settings.initSettings();
                _instance.IgnoreNewMethodologyHint = value;
                Settings.updateConfig();
            }
        }

        public static bool IgnoreMovePagesWarning
        {
            get
            {
                Settings.initSettings();
                return _instance.IgnoreMovePagesWarning;
            }
            set
            {
                Settings.initSettings();
                _instance.IgnoreMovePagesWarning = value;
                Settings.updateConfig();
            }
        }

        public static bool IgnoreDeleteMethodologyWarning
        {
            get
            {
                Settings.initSettings();
                return _instance.IgnoreDeleteMethodologyWarning;
            }
            set
            {
                Settings.initSettings();
                _instance.IgnoreDeleteMethodologyWarning = value;
                Settings.updateConfig();
            }
        }

        /// <summary>
        /// Defaults to -1 from the Setting field initializer; CreateInstance does not set it.
        /// </summary>
        public static int TrialWelcomePageID
        {
            get
            {
                Settings.initSettings();
                return _instance.TrialWelcomePageID;
            }
            set
            {
                Settings.initSettings();
                _instance.TrialWelcomePageID = value;
                Settings.updateConfig();
            }
        }

        public static string UserImportExportPath
        {
           get{ 
                Settings.initSettings();
                return _instance.UserImportExportPath;
           }
           set{ 
                Settings.initSettings();
                _instance.UserImportExportPath = value;
                Settings.updateConfig();
           }
        }

        public static bool IgnoreExportSuccessful
        {
            get
            {
                Settings.initSettings();
                return _instance.IgnoreExportSuccessful;
            }
            set
            {
                Settings.initSettings();
                _instance.IgnoreExportSuccessful = value;
                Settings.updateConfig();
            }
        }

        public static bool IgnoreImportSuccessful
        {
            get
            {
                Settings.initSettings();
                return _instance.IgnoreImportSuccessful;
            }
            set
            {
                Settings.initSettings();
                _instance.IgnoreImportSuccessful = value;
                Settings.updateConfig();
            }
        }

        public static bool IgnoreBackupSuccessful
        {
            get
            {
                Settings.initSettings();
                return _instance.IgnoreBackupSuccessful;
            }
            set
            {
                Settings.initSettings();
                _instance.IgnoreBackupSuccessful = value;
                Settings.updateConfig();
            }
        }

        public static bool IgnoreAddToFavouritesSuccessful
        {
            get
            {
                Settings.initSettings();
                return _instance.IgnoreAddToFavouritesSuccessful;
            }
            set
            {
                Settings.initSettings();
                _instance.IgnoreAddToFavouritesSuccessful = value;
                Settings.updateConfig();
            }
        }

        /// <summary>
        /// Returns the stored array itself, so changing its elements changes the setting in memory
        /// without writing the file.
        /// </summary>
        public static int[] CustomColors
        {
            get
            {
                Settings.initSettings();
                return _instance.CustomColors;

            }
            // Unlike the other wrappers, this setter does not call updateConfig, so new colors
            // reach UserData.xml only the next time some other setting is written.
            set
            {
                Settings.initSettings();
                _instance.CustomColors = value;
            }
        }

        #endregion

        /// <summary>
        /// Summary description for Serializer.
        /// </summary>
        internal class SettingsSerializer : IDisposable
        {
            /// <summary>
            /// Replaced by each UpdateConfig call with the instance it writes.
            /// </summary>
            private Settings.Setting _instance;
            /// <summary>
            /// XmlSerializer writes the public read-write properties of Setting. DataOptions has
            /// only a getter and the private fields are not written, so neither appears in
            /// UserData.xml.
            /// </summary>
            private XmlSerializer _xs;
            private static FileStream _stream;
            private string _configPath = "";

            /// <summary>
            /// Only stores its arguments; no file is opened until UpdateConfig or ReadConfig is
            /// called.
            /// </summary>
            public SettingsSerializer(Settings.Setting instance, string configPath)
            {
                _instance = instance;
                _configPath = configPath;
                _xs = new XmlSerializer(typeof(Settings.Setting));
            }
            
            /// <summary>
            /// These defaults are written to disk and then read back. The caller gets the parsed
            /// copy, so a value that does not survive XML serialization shows up at once.
            /// DatasourcePath starts as the bare name "DORVIZA.dat" until SetFirstRun sets a full
            /// path.
            /// </summary>
            internal Settings.Setting CreateInstance(){
                // Most of these assignments repeat the Setting field initializers. DatasourcePath,
                // DataProvider and IsFirstRun have no initializer and get their starting values
                // only here.
                Settings.Setting newInstance = new Settings.Setting();
                newInstance.DatasourcePath = "DORVIZA.dat";
                // Microsoft.Jet.OLEDB.4.0 is the OLE DB provider for Jet database files. This
                // value goes into the Provider key of both connection strings.
                newInstance.DataProvider = "Microsoft.Jet.OLEDB.4.0";
                newInstance.IsFirstRun = true;
                newInstance.AppWidth = 0;
                newInstance.AppHeight = 0;
                newInstance.AppX = 0;
                newInstance.AppY = 0;
                newInstance.UserFileExportPath = "";
                newInstance.UserBrowseHtmlPath = "";
                newInstance.UserHtmlResourcesPath = "";
                newInstance.UserBrowseImagesPath = "";
                newInstance.EditDefaultStylesheet = "";
                newInstance.ViewDefaultStylesheet = "";

                newInstance.IgnoreDuplicateMethodologyWarning = false;
                newInstance.IgnoreRestoreRestartWarning = false;
                newInstance.IgnoreDeleteChildPagesWarning = false;
                newInstance.DisplayOneTreeviewBranch = false;
                newInstance.TempRestorePath = "";
                newInstance.DeleteChildPagesByDefault = true;
                newInstance.MethodologyManagerPanelWidth = -1;
                newInstance.PageInfoPanelWidth = -1;
                newInstance.PageInfoPanelHeight = -1;

                newInstance.IgnoreDeleteMethodologyWarning = false;
                newInstance.IgnoreMovePagesWarning = false;
                newInstance.IgnoreNewMethodologyHint = false;

                newInstance.UserImportExportPath = "";
                newInstance.IgnoreExportSuccessful = false;
                newInstance.IgnoreImportSuccessful = false;
                newInstance.IgnoreBackupSuccessful = false;
                newInstance.IgnoreAddToFavouritesSuccessful = false;
                newInstance.IgnoreSaveTabsNag = false;
                newInstance.TabDisplay = "";
                newInstance.TabSaveType = Settings.TAB_SAVE_TYPE_STANDARD;

                // An empty array rather than null, so CustomColors returns a zero-length array
                // from a fresh file.
                newInstance.CustomColors = new int[0];
                            
                UpdateConfig(newInstance);
                return ReadConfig();
            }
            
            /// <summary>
            /// Serializes the given instance over the whole file and remembers it as _instance. The
            /// stream is closed in finally even when serialization throws, which can leave a partly
            /// written file; ReadConfig returns null for such a file, and initSettings then starts
            /// from defaults.
            /// </summary>
            internal void UpdateConfig(Settings.Setting instance){
                this._instance = instance;
                FileStream stream = null;
                try {
                    // FileMode.Create creates the file, or truncates it if it already exists.
                    stream = new FileStream(_configPath, FileMode.Create);
                    _xs.Serialize(stream, _instance);
                } finally {
                    if (stream != null)
                        stream.Close();
                }
            }

            /// <summary>
            /// Parses UserData.xml. The file is opened outside the try, so a missing or locked file
            /// throws to the caller. Only deserialization errors, which XmlSerializer raises as
            /// InvalidOperationException, become null.
            /// </summary>
            public Settings.Setting ReadConfig(){
                FileStream stream = new FileStream(_configPath, FileMode.Open, FileAccess.Read);
                stream.Position = 0;
                try {
                    return (Settings.Setting) _xs.Deserialize(stream);
                }
                catch(System.InvalidOperationException){
                    return null;
                }
                finally {
                    stream.Close();
                }
            }

            public void Dispose(){
                if (_stream!=null)
                    _stream.Close();
            }
        }

        /// <summary>
        /// Summary description for Setting.
        /// </summary>
        [Serializable()]
        public class Setting : IDisposable
        {
            /// <summary>
            /// XmlSerializer builds a Setting with the parameterless constructor and then assigns
            /// only the elements it finds, so these initializers supply the value of any element
            /// missing from the file. For example, an older file without IsBannerVisible loads with
            /// that flag true.
            /// </summary>
            private string _DORVIZATempFilePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                Application.CompanyName), Application.ProductName);
            private string _datasourcePath;
            private string _userDatasourcePath = "";
            private string _dataProvider;
            private string _DORVIZAAppDataPath;
            private bool _isFirstRun;
            private int _appHeight;
            private int _appWidth;
            private int _appX;
            private int _appY;
            private int _defaultDORVIZATestID;

            private int _historyPageCount = 10;
            private string _userExportPath = "";
            private string _userBrowseHtmlPath = "";
            private string _userBrowseOfficePath = "";
            private string _userBrowseImagesPath = "";
            private int _defaultMethID = 25;
            private int _homeDocumentID_PRO = 100000217;
            private int _homeDocumentID_STD = 100000001;
            private int _homeDocumentID_EDU = 100000001;
            private int _systemMethID = 20;
            private int _myDORVIZA_MethID = 25;
            private string _hiddenMethodologies = "0,20";
            private string _userFavourites = "";
            private string _userRecentPages = "";
            private string _userHtmlResPath = "";
            private string _editStylesheet = "";
            private string _viewStylesheet = "";
            private string _tempRestorePath = "";
            private bool _ignoreDuplicateMethodologyWarning = false;
            private bool _ignoreRestoreRestartWarning = false;
            private bool _ignoreDeleteChildPagesWarning = false;
            private bool _displayOneTreeviewBranch = false;
            private bool _delChildPagesByDefault = true;
            private int _methManagerWidth = -1;
            private int _pageInfoWidth = -1;
            private int _pageInfoHeight = -1;
            private double _pageInfoRatio = 0.5;
            private int _trialWelcomePageID = -1;
            private bool _ignoreDeleteMethodologyWarning = false;
            private bool _ignoreMovePagesWarning = false;
            private bool _ignoreNewMethodologyHint = false;
            private string _userImportExportPath = string.Empty;
            private bool _ignoreExportSuccessful = false;
            private bool _ignoreImportSuccessful = false;
            private bool _ignoreBackupSuccessful = false;
            private bool _ignoreAddToFavouritesSuccessful = false;
            private bool _ignoreSaveTabsNag = false;
            private bool _isBrandingApplied = false;
            private int[] _customColors = new int[0];
            /// <summary>
            /// The three visibility flags start true here, and CreateInstance leaves them
            /// unchanged.
            /// </summary>
            private bool _isBannerVisible = true;
            private bool _isRelatedDocsVisible = true;
            private bool _isPageSummaryVisible = true;
            private string _tabDisplay = "";
            private bool _useOfficeEditors = true;
            private string _tabSaveType = Settings.TAB_SAVE_TYPE_STANDARD;
            
            private XmlSerializer _xs;
            private static FileStream _stream;
            private TextWriter _writer;

            /// <summary>
            /// XmlSerializer needs this public parameterless constructor to create instances while
            /// reading UserData.xml.
            /// </summary>
            public Setting()
            {
                _xs = new XmlSerializer(typeof(Setting));
            }

            public string TabSaveType
            {
                get { return _tabSaveType; }
                set { _tabSaveType = value; }
            }

            public string TabDisplay
            {
                get { return _tabDisplay; }
                set { _tabDisplay = value; }
            }

            public bool IgnoreSaveTabsNag
            {
                get { return _ignoreSaveTabsNag; }
                set { _ignoreSaveTabsNag = value; }
            }

            public bool IsBrandingApplied
            {
                get { return _isBrandingApplied; }
                set { _isBrandingApplied = value; }
            }

            public bool UseOfficeEditors
            {
                get { return _useOfficeEditors; }
                set { _useOfficeEditors = value; }
            }
            
            #region --- Property accessors -------------------------------

            public string UserFileExportPath
            {
                get {return _userExportPath;}
                set {_userExportPath = value;}
            }

            public string UserBrowseHtmlPath
            {
                get {return _userBrowseHtmlPath;}
                set {_userBrowseHtmlPath = value;}
            }

            public string UserBrowseOfficePath
            {
                get {return _userBrowseOfficePath;}
                set {_userBrowseOfficePath = value;}
            }

            public string UserBrowseImagesPath
            {
                get {return _userBrowseImagesPath;}
                set {_userBrowseImagesPath = value;}
            }

            public string UserRecentPages
            {
                get {return _userRecentPages;}
                set {_userRecentPages = value;}
            }

            public string HiddenMethodologies
            {
                get {return _hiddenMethodologies;}
                set {_hiddenMethodologies = value;}
            }

            public string UserFavourites
            {
                get {return _userFavourites;}
                set {_userFavourites = value;}
            }

            public string UserHtmlResourcesPath
            {
                get {return _userHtmlResPath;}
                set {_userHtmlResPath = value;}
            }

            public string EditDefaultStylesheet
            {
                get {return _editStylesheet;}
                set {_editStylesheet = value;}
            }
            
            public string ViewDefaultStylesheet
            {
                get { return _viewStylesheet;}
                set { _viewStylesheet = value;}
            }
            
            public string DORVIZATempFilePath
            {
                get {return _DORVIZATempFilePath;}
                set {_DORVIZATempFilePath = value;}
            }

            public string DORVIZAAppDataPath
            {
                get {return _DORVIZAAppDataPath;}
                set {_DORVIZAAppDataPath = value;}
            }

            public string DatasourcePath
            {
                get {return _datasourcePath;}
                set {_datasourcePath = value;}
            }

            public string UserDatasourcePath
            {
                get {return _userDatasourcePath;}
                set {_userDatasourcePath = value;}
            }

            public string DataProvider
            {
                get {return _dataProvider;}
                set {_dataProvider = value;}
            }

            /// <summary>
            /// Fixed options appended to every connection string that Settings builds. As a
            /// get-only property it is not stored in UserData.xml, so the settings file cannot
            /// change it.
            /// </summary>
            public string DataOptions
            {
                get {
                    return "Persist Security Info=True;Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;Jet OLEDB:Encrypt Database=False";
                }
            }

            public int HistoryPageCount
            {
                get {return _historyPageCount;}
                set {_historyPageCount = value;}
            }

            public bool IsBannerVisible
            {
                get {return _isBannerVisible;}
                set {_isBannerVisible = value;}
            }

            public bool IsRelatedDocsVisible
            {
                get { return _isRelatedDocsVisible; }
                set { _isRelatedDocsVisible = value; }
            }

            public bool IsPageSummaryVisible
            {
                get { return _isPageSummaryVisible; }
                set { _isPageSummaryVisible = value; }
            }

            public bool IsFirstRun
            {
                get {return _isFirstRun;}
                set {_isFirstRun = value;}
            }

            public bool IgnoreDuplicateMethodologyWarning
            {
                get {return _ignoreDuplicateMethodologyWarning;}
                set {_ignoreDuplicateMethodologyWarning = value;}
            }

            public bool IgnoreRestoreRestartWarning
            {
                get {return _ignoreRestoreRestartWarning;}
                set {_ignoreRestoreRestartWarning = value;}
            }

            public bool DisplayOneTreeviewBranch
            {
                get {return _displayOneTreeviewBranch;}
                set {_displayOneTreeviewBranch = value;}
            }

            public bool IgnoreDeleteChildPagesWarning
            {
                get {return _ignoreDeleteChildPagesWarning;}
                set {_ignoreDeleteChildPagesWarning = value;}
            }

            public bool DeleteChildPagesByDefault
            {
                get {return _delChildPagesByDefault;}
                set {_delChildPagesByDefault = value;}
            }

            public int AppWidth
            {
                get {return _appWidth;}
                set {_appWidth = value;}
            }

            public int AppHeight
            {
                get {return _appHeight;}
                set {_appHeight = value;}
            }

            public int AppX
            {
                get {return _appX;}
                set {_appX = value;}
            }

            public int AppY
            {
                get {return _appY;}
                set {_appY = value;}
            }

            /// <summary>
            /// One home document ID for each edition group; Settings.HomeDocumentID chooses among
            /// these three.
            /// </summary>
            public int HomeDocumentID_PRO
            {
                get {return _homeDocumentID_PRO;}
                set {_homeDocumentID_PRO = value;}
            }

            public int HomeDocumentID_STD 
            {
              get { return _homeDocumentID_STD;}
              set { _homeDocumentID_STD = value;}
            
            }

            public int HomeDocumentID_EDU 
            {
                get { return _homeDocumentID_EDU;}
                set { _homeDocumentID_EDU = value;}
            }

            public int DefaultMethodologyID
            {
                get {return _defaultMethID;}
                set {_defaultMethID = value;}
            }

            public int DefaultDORVIZATestID
            {
                get {return _defaultDORVIZATestID;}
                set {_defaultDORVIZATestID = value;}
            }

            public int MyDORVIZA_MethodologyID
            {
                get {return _myDORVIZA_MethID;}
                set {_myDORVIZA_MethID = value;}
            }

            public int SystemMethodologyID
            {
                get {return _systemMethID;}
                set {_systemMethID = value;}
            }

            public string TempRestorePath
            {
                get {return _tempRestorePath;}
                set {_tempRestorePath = value;}
            }

            public int MethodologyManagerPanelWidth
            {
                get {return _methManagerWidth;}
                set {_methManagerWidth = value;}
            }

            public int PageInfoPanelWidth
            {
                get {return _pageInfoWidth;}
                set {_pageInfoWidth = value;}
            }

            public int PageInfoPanelHeight
            {
                get {return _pageInfoHeight;}
                set {_pageInfoHeight = value;}
            }

            public double PageInfoSplitterRatio
            {
                get {return _pageInfoRatio;}
                set {_pageInfoRatio = value;}
            }

            public bool IgnoreNewMethodologyHint
            {
                get
                {
                    return _ignoreNewMethodologyHint;
                }
                set
                {
                    _ignoreNewMethodologyHint = value;
                }
            }

            public bool IgnoreMovePagesWarning
            {
                get { return _ignoreMovePagesWarning; }
                set { _ignoreMovePagesWarning = value; }
            }

            public bool IgnoreDeleteMethodologyWarning
            {
                get {return _ignoreDeleteMethodologyWarning;}
                set {_ignoreDeleteMethodologyWarning = value;}
            }

            public bool IgnoreExportSuccessful
            {
                get {return _ignoreExportSuccessful;}
                set {_ignoreExportSuccessful = value;}
            }

            public bool IgnoreImportSuccessful
            {
                get {return _ignoreImportSuccessful;}
                set {_ignoreImportSuccessful = value;}
            }

            public bool IgnoreAddToFavouritesSuccessful
            {
                get {return _ignoreAddToFavouritesSuccessful;}
                set {_ignoreAddToFavouritesSuccessful = value;}
            }

            public bool IgnoreBackupSuccessful
            {
                get {return _ignoreBackupSuccessful;}
                set {_ignoreBackupSuccessful = value;}
            }

            public int TrialWelcomePageID
            {
                get {return _trialWelcomePageID;}
                set {_trialWelcomePageID = value;}
            }

            public string UserImportExportPath
            {
                get {return _userImportExportPath;}
                set {_userImportExportPath = value;}
            }

            public int[] CustomColors
            {
                get { return _customColors; }
                set { _customColors = value; }
            }

            #endregion

            public void Dispose()
            {
                if (_stream!=null)
                    _stream.Close();

                if (_writer!=null)
                    _writer.Close();
            }
        }
    }		
}
