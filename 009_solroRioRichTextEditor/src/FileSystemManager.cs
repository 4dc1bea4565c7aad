/*
 * Builds and caches per-request file-system handlers for the editor's upload and browse dialogs,
 * and implements the default handler over the local disk. GetFileSystem reads the id, config and
 * command from the query string, or takes them directly, and CreateFileSystem then picks one of
 * three sources: a handler cached under id plus command, a custom IFileSystem type named by the
 * config, or a FileSystemManager built from an XML config. That XML is parsed once per path into
 * four option sets, one per insert command, and the result is kept in the ASP.NET cache. The
 * instance methods list, size, create and delete files and folders, refusing names that resolve
 * outside the given folder, and they save completed uploads.
 */
#pragma warning disable

using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Xml;

namespace solroRio.RichTextEditor
{
    /// <summary>
    /// Default IFileSystem: each configured value is read from one option set, chosen by command
    /// type during construction.
    /// </summary>
    internal class FileSystemManager : IFileSystem
    {
        #region Private Fields
        /// <summary>
        /// Static lock shared by both GetFileSystem overloads, so handler lookup and creation,
        /// including the cache reads and writes, run one request at a time across the application.
        /// </summary>
        private static readonly object _syncRoot = new object();
        private CommandType _commandType;        
        /// <summary>
        /// Option set for the current command; never null after construction, because the
        /// constructor substitutes a fresh á0 when loading yields nothing.
        /// </summary>
        private á0 _options;
        private bool _cancelUpload;
        /// <summary>
        /// Config vocabulary addressed by index: 11, 8, 10 and 1 are the section element names, 6
        /// and 0 are the attributes read on each setting, 13 is the extension that marks an XML
        /// config, and the rest are setting ids.
        /// </summary>
        private static string[] _keys = { "Data", "FileUploader", "ViewPaths", 
            "MaxSize", "MimeTypes", "DeletePaths", "ID", "SortOn", 
            "FlashUploader", "CurrentFolder", "MediaUploader", "ImageUploader",
            "UploadPaths", ".xml", "TempFolder", "MaxFiles"};
        #endregion
        #region Constructors
        /// <summary>
        /// Options are read from the XML file only when à16.à17 rejects the path; a missing file or
        /// an unrecognized command leaves the defaults of a new á0.
        /// </summary>
        internal FileSystemManager(HttpContext context, string configPath, CommandType commandType)
        {
            á0 options = null;
            if(!à16.à17(configPath))
                options = LoadOptions(context, configPath, commandType);
            _options = (options != null) ? options : new á0();
            _cancelUpload = false;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the option set for commandType from the XML at configPath, or null when the file
        /// does not exist or the command is not one of the four insert commands.
        /// </summary>
        private á0 LoadOptions(HttpContext context, string configPath, CommandType commandType)
        {
            char[] separators = {';'};
            if (!File.Exists(configPath))
                return null;
            // The parsed array is cached by the path's hash code, so the file is read once and
            // edits to it are not picked up while the entry stays in the cache.
            string cacheKey = "rte" + configPath.GetHashCode();
            object cached = context.Cache[cacheKey];
            á0[] options = (cached != null) ? (á0[])cached : null;
            if (options == null)
            {
                // Slot order matches the selection at the end: 0 image, 1 flash, 2 media, 3 file.
                // A section absent from the XML leaves its slot null, so that command gets null
                // here and the constructor's defaults.
                options = new á0[4];
                XmlDocument document = new XmlDocument();
                // Clearing the resolver stops the loader from fetching external DTDs or entities
                // referenced by the file.
                document.XmlResolver = null;
                document.Load(configPath);
                XmlNodeList nodes = document.DocumentElement.ChildNodes;
                XmlElement element;
                bool matched = false;
                á0 option;
                foreach (XmlNode node in nodes)
                {
                    if (node.NodeType == XmlNodeType.Element)
                    {
                        element = (XmlElement)node;
                        option = new á0();
                        // Each recognized section gets its own fresh option object, filled from
                        // the setting elements beneath it.
                        if (element.Name == _keys[11])
                        {
                            options[0] = option;
                            matched = true;
                        }
                        else if (element.Name == _keys[8])
                        {
                            options[1] = option;
                            matched = true;
                        }
                        else if (element.Name == _keys[10])
                        {
                            options[2] = option;
                            matched = true;
                        }
                        else if (element.Name == _keys[1])
                        {
                            options[3] = option;
                            matched = true;
                        }
                        if (matched)
                        {
                            string id;
                            string data;
                            foreach (XmlNode child in element.ChildNodes)
                            {
                                if (child.NodeType == XmlNodeType.Element)
                                {
                                    XmlElement childElement = (XmlElement)child;
                                    id = childElement.GetAttribute(_keys[6]);
                                    data = childElement.GetAttribute(_keys[0]);
                                    // A setting is applied only when both its ID and Data
                                    // attributes pass à16.à17; a later setting with the same id
                                    // overwrites an earlier one.
                                    if (!à16.à17(id) && !à16.à17(data))
                                    {
                                        // Trailing semicolons are dropped first, so
                                        // "image/gif;image/png;" splits into two entries instead
                                        // of leaving an empty third.
                                        data = data.TrimEnd(separators);
                                        if (id == _keys[3])
                                        {
                                            // Sizes are floored at 4096: "500" becomes 4096, "abc"
                                            // fails to parse, becomes 0 and then 4096, and
                                            // "1048576" is kept.
                                            long size = 0;
                                            try
                                            {
                                                size = long.Parse(data);
                                            }
                                            catch
                                            {
                                                size = 0;
                                            }
                                            size = (size < 4096) ? 4096L : size;
                                            option.á1 = size;
                                        }
                                        else if (id == _keys[15])
                                        {
                                            option.á2 = 1;
                                        }
                                        else if (id == _keys[7])
                                        {
                                            // Enum.Parse is case-sensitive here, and any unknown
                                            // value falls back to sorting by name.
                                            SortOn sortOn;
                                            try
                                            {
                                                sortOn = (SortOn)Enum.Parse(typeof(SortOn), data);
                                            }
                                            catch
                                            {
                                                sortOn = SortOn.name;
                                            }
                                            
                                            option.á3 = sortOn;
                                        }
                                        else if (id == _keys[9])
                                        {
                                            option.á4 = data;
                                        }
                                        else if (id == _keys[14])
                                        {
                                            option.á5 = data;
                                        }
                                        else if (id == _keys[4])
                                        {
                                            option.á6 = data.Split(separators);
                                        }
                                        else if (id == _keys[2])
                                        {
                                            option.á7 = data.Split(separators);                                            
                                        }
                                        else if (id == _keys[12])
                                        {
                                            option.á8 = data.Split(separators);
                                        }
                                        else if (id == _keys[5])
                                        {
                                            option.á9 = data.Split(separators);                                            
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The whole array is cached, not just the requested slot, so other command types
                // reuse the same parse.
                context.Cache[cacheKey] = options;
            }
            if (options != null && options.Length == 4)
            {
                if (commandType == CommandType.InsertImage)
                    return options[0];
                else if (commandType == CommandType.InsertFlash)
                    return options[1];
                else if (commandType == CommandType.InsertMedia)
                    return options[2];
                else if (commandType == CommandType.InsertFile)
                    return options[3];
            }
            return null;
        }
        
        #endregion

        #region Public Static Members
        /// <summary>
        /// Takes the text after the first '?' of the raw URL and hands it to UploadModule.à96; only
        /// the id, config and command it fills are used. Returns null when the URL has no query
        /// string.
        /// </summary>
        public static IFileSystem GetFileSystem(HttpContext context)
        {
            lock (_syncRoot)
            {
                HttpRequest request = context.Request;
                string first = null;
                string second = null;
                string id = null;
                string config = null;
                string command = null;
                string sixth = null;
                string seventh = null;
                UploaderMode mode = UploaderMode.InProc;
                string rawUrl = request.RawUrl;
                string[] urlParts = (!à16.à17(rawUrl)) ? rawUrl.Split('?') : null;
                if (urlParts == null || urlParts.Length < 2)
                    return null;
                UploadModule.à96(urlParts[1],
                    out first, out second, out id, out config, out command, out sixth, out seventh, out mode, false);
                return CreateFileSystem(context, id, config, command);
            }
        }
        /// <summary>
        /// Same lookup for callers that already hold the three values, serialized on the same lock.
        /// </summary>
        public static IFileSystem GetFileSystem(HttpContext context, string id, string config, string command)
        {
            lock (_syncRoot)
            {
                return CreateFileSystem(context, id, config, command);
            }
        }
        /// <summary>
        /// Resolution order: a cached handler for id plus command, then a custom IFileSystem type
        /// named by config, then the built-in manager reading an XML config.
        /// </summary>
        private static IFileSystem CreateFileSystem(HttpContext context,
            string id, string config, string command)
        {
            IFileSystem manager = null;
            string originalConfig = config;
            // A missing or unparsable command name means image insertion; "InsertFlash" parses to
            // CommandType.InsertFlash, while "insertflash" does not.
            CommandType commandType = CommandType.InsertImage;
            if (command != null)
            {
                try
                {
                    commandType = (CommandType)Enum.Parse(typeof(CommandType), command);
                }
                catch
                {
                    commandType = CommandType.InsertImage;
                }
            }
            // The key uses the raw command string, so a null command (key is just id) and
            // "insertimage" are cached separately even though both resolve to InsertImage.
            string cacheKey = id + command;            

            object cached = context.Cache[cacheKey];
            à95 entry = (à95)((cached != null) ? cached : null);
            // A cached handler is reused only when à16.à37 accepts its stored config against the
            // config now requested; the same id and command with a different config builds a new
            // handler.
            if (entry != null && à16.à37(entry.á10, originalConfig, false))
            {
                return entry.á11;
            }            
            // The transformed config drives type loading and file paths, while the untransformed
            // value is what the cache stores and compares.
            config = (config != null) ? à60.à62(à16.à24(config), true) : null;
            bool isXmlFile = (config != null && à16.à36(config, _keys[13], true));
            if ( config != null)
            {
                if (!isXmlFile)
                {
                    try
                    {
                        // A non-XML config is treated as a type name; the type must be concrete,
                        // implement IFileSystem and have a public parameterless constructor, or
                        // Activator.CreateInstance throws and the catch below applies.
                        Type handlerType = Type.GetType(config);
                        if (handlerType != null && !handlerType.IsAbstract
                            && typeof(IFileSystem).IsAssignableFrom(handlerType))
                        {
                            manager = (IFileSystem)Activator.CreateInstance(handlerType);
                            if (manager != null)
                                manager.CommandType = commandType;
                        }
                        else
                        {
                            manager = null;
                            // Clearing config keeps the fallback manager from being handed the
                            // type name as a config path.
                            config = string.Empty;
                        }
                    }
                    catch
                    {
                        manager = null;
                        config = string.Empty;
                    }
                }
                else
                {
                    // An XML config is passed through à16.à27 before the manager loads it.
                    config = à16.à27(config, false);
                }
            }

            // Reached when no custom type was built: for an XML config, a null config, or a type
            // that failed to load.
            if (manager == null)
                manager = new FileSystemManager(context, config, commandType);

            // Stored with the untransformed config, matching what the lookup above compares
            // against.
            if (manager != null)
                context.Cache[cacheKey] = new à95(originalConfig, manager);
            return manager;
        }
        #endregion

        #region IFileSystem Members

        public CommandType CommandType
        {
            get { return _commandType; }
            set { _commandType = value; }
        }
        /// <summary>
        /// Comes from the MaxSize setting, already floored at 4096 when it was loaded.
        /// </summary>
        public long MaxSize
        {
            get
            {
                return _options.á1;
            }
            set
            {
            }
        }
        public int MaxFiles
        {
            get
            {
                return 1;
            }
            set
            {
            }
        }
        public SortOn SortType
        {
            get
            {
                return _options.á3;
            }
            set
            {
                
            }
        }
        public string CurrentFolder
        {
            get
            {
                return _options.á4;
            }
            set
            {
                
            }
        }
        public string TemporaryFolder
        {
            get
            {
                return _options.á5;
            }
            set
            {

            }
        }        
        /// <summary>
        /// These four lists are the semicolon-split values of the MimeTypes, ViewPaths, UploadPaths
        /// and DeletePaths settings respectively.
        /// </summary>
        public string[] MIMETypes
        {
            get
            {
                return _options.á6;
            }
            set
            {
                
            }
        }
        public string[] ViewPaths
        {
            get
            {
                return _options.á7;
            }
            set
            {
                
            }
        }
        public string[] UploadPaths
        {
            get
            {
                return _options.á8;
            }
            set
            {
                
            }
        }
        public string[] DeletePaths
        {
            get
            {
                return _options.á9;
            }
            set
            {
                
            }
        }

        public bool CancelUpload
        {
            get
            {
                return _cancelUpload;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Lists the subdirectories of the path returned by à16.à27 as names relative to it;
        /// returns null when that directory does not exist.
        /// </summary>
        public string[] GetDirectoryNames(string dirPath)
        {
            string[] dirNames = null;
            dirPath = à16.à27(dirPath, false);
            if (Directory.Exists(dirPath))
            {
                dirNames = Directory.GetDirectories(dirPath);
                if (dirNames != null && dirNames.Length > 0)
                {
                    int len = dirNames.Length;
                    for (int i = 0; i < len; i++)
                    {
                        dirNames[i] = GetRelativeName(dirPath, dirNames[i]);
                    }
                }
            }
            return dirNames;
        }

        /// <summary>
        /// Like GetDirectoryNames but for files: an empty folder gives an empty array, a missing
        /// one gives null.
        /// </summary>
        public string[] GetFileNames(string dirPath)
        {
            string[] fileNames = null;
            dirPath = à16.à27(dirPath, false);
            if (Directory.Exists(dirPath))
            {
                fileNames = Directory.GetFiles(dirPath);
                if (fileNames != null && fileNames.Length > 0)
                {
                    int len = fileNames.Length;
                    for (int i = 0; i < len; i++)
                    {
                        fileNames[i] = GetRelativeName(dirPath, fileNames[i]);
                    }                    
                }
            }
            return fileNames;
        }

        private string GetRelativeName(string basePath, string fullPath)
        {
            if (basePath == null || fullPath == null || fullPath.EndsWith("/") || fullPath.EndsWith("\\"))
                return fullPath;
            fullPath = fullPath.Replace(basePath, "");
            fullPath = fullPath.TrimStart('/', '\\');
            return fullPath;
        }

        /// <summary>
        /// Returns 0 for a missing file, the same value as for an empty one.
        /// </summary>
        public long GetFileSize(string filePath)
        {            
            filePath = à16.à27(filePath, false);
            if(File.Exists(filePath))
            {
                FileInfo file = new FileInfo(filePath);
                return file.Length;
            }
            return 0;
        }

        private static bool IsWithinFolder(string basePath, string name)
        {
            try
            {
                basePath = (basePath != null) ? basePath : string.Empty;
                string baseFull = Path.GetFullPath(basePath.Length == 0 ? "." : basePath);
                baseFull = baseFull.TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(basePath + name);
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// à16.à27 is called with true here but with false in the listing methods; its result is
        /// joined directly to the file name. A name outside the folder, or a missing file, is
        /// ignored without error.
        /// </summary>
        public void DeleteFile(string dirPath, string fileName)
        {
            dirPath = à16.à27(dirPath, true);
            if (!IsWithinFolder(dirPath, fileName))
                return;
            if(File.Exists(dirPath + fileName))
                File.Delete(dirPath + fileName);
        }

        public void CreateDirectory(string dirPath, string newDirName)
        {
            dirPath = à16.à27(dirPath, true) ;
            if (!IsWithinFolder(dirPath, newDirName))
                return;
            if(!Directory.Exists(dirPath + newDirName))
                Directory.CreateDirectory(dirPath + newDirName);
        }

        /// <summary>
        /// Directory.Delete without the recursive flag throws IOException when the folder is not
        /// empty.
        /// </summary>
        public void DeleteDirectory(string dirPath, string dirName)
        {
            dirPath = à16.à27(dirPath, true);
            if (!IsWithinFolder(dirPath, dirName))
                return;
            if (Directory.Exists(dirPath + dirName))
                Directory.Delete(dirPath + dirName);
        }

        public void OnFileStart(UploadFile file){}
        
        public void OnFileCompleted(UploadFile file){}
        
        public void OnUploadStart(){}        
        
        /// <summary>
        /// Each file is written to its own UploadPath joined with its FileName; a null or empty
        /// array does nothing.
        /// </summary>
        public void OnUploadCompleted(UploadFile[] uploadedFiles)
        {
            if (uploadedFiles == null || uploadedFiles.Length == 0)
                return;
            foreach (UploadFile uploadedFile in uploadedFiles)
            {                
                uploadedFile.SaveAs(uploadedFile.UploadPath + uploadedFile.FileName, true, true);
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            
        }

        #endregion
    }
}
