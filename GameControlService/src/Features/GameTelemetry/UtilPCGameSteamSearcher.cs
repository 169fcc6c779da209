/*
 * Finds installed Steam games and reads values from their manifests. Initialize locates the Steam
 * folder, parses libraryfolders.vdf through PCSteamFileTree to collect every SteamApps directory,
 * then lists the .acf manifests in each. The lookup methods then match a game id against those
 * manifest paths. They only scan what Initialize filled, so it must succeed first. PCSteamFileTree
 * turns key-value text into PCSteamFileNode objects: a leaf has a Value, and a block has Children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LogHelper;

namespace GameControlService.Features.GameTelemetry
{
    /// <summary>
    /// One parsed entry: a quoted pair leaves Children empty, while a block keeps Value null and
    /// holds its entries as Children in file order.
    /// </summary>
    public class PCSteamFileNode
    {
        private List<PCSteamFileNode> m_Children = new List<PCSteamFileNode>();

        /// <summary>
        /// Key and Value start null because the parser fills Key first and Value second, using null
        /// to tell which one is still missing.
        /// </summary>
        public PCSteamFileNode()
        {
            Key = null;
            Value = null;
        }

        public PCSteamFileNode(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }
        public string Value { get; set; }
        public List<PCSteamFileNode> Children => m_Children;

        public void NodeAdd(PCSteamFileNode Node)
        {
            m_Children.Add(Node);
        }

        public void NodeAdd(string key, string value)
        {
            PCSteamFileNode Node = new PCSteamFileNode(key, value);
            m_Children.Add( Node );
        }

        /// <summary>
        /// Depth-first pre-order search, including this node, for an exact, case-sensitive key
        /// match. When a key occurs several times, the one met first in file order wins. Returns
        /// null when nothing in the subtree matches.
        /// </summary>
        public PCSteamFileNode SearchKey(string key)
        {
            if (key == Key)
            {
                return this;
            }

            for (int i = 0; i < Children.Count; ++i)
            {
                if (key == Children[i].Key)
                {
                    return Children[i];
                }

                PCSteamFileNode node = Children[i].SearchKey(key);
                if (node != null)
                {
                    return node;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// All parsing happens in the constructor. m_SteamFileStringTokenizedIndex is one cursor shared
    /// by every recursive PrivateParse call, so a nested call leaves it on the brace that closed
    /// its block.
    /// </summary>
    public class PCSteamFileTree
    {
        private string m_SteamFileString;
        private string[] m_SteamFileStringTokenized;
        /// <summary>
        /// Starts at 1 because token 0 is the root key, consumed when m_ParentNode is built.
        /// </summary>
        private int m_SteamFileStringTokenizedIndex = 1;
        private PCSteamFileNode m_ParentNode;

        public PCSteamFileTree(string FileStringContent) 
        {
            m_SteamFileString = FileStringContent;
            //Tokenizer 
            string[] stringSeparators = new string[] { "\n", "\t" };
            // Splitting on newlines and tabs drops the layout, so a quoted string with spaces
            // stays one token. The content must yield at least one token, or reading token 0 below
            // throws.
            m_SteamFileStringTokenized = m_SteamFileString.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
            m_ParentNode = new PCSteamFileNode(m_SteamFileStringTokenized[0].TrimStart('"').TrimEnd('"'), "");

            PrivateParse(m_ParentNode);
        }

        public PCSteamFileNode ParentNode 
        { 
            get { return m_ParentNode; }
            set { m_ParentNode = value; }
        }

        /// <summary>
        /// Reads tokens into ParentNode until a closing brace or the end of input. Once a brace has
        /// opened the block, each token fills the current node's Key, then its Value. A "{" in the
        /// value slot recurses with the cursor still on that brace, so the child consumes it and
        /// returns on the matching "}", which the increment below skips. Example: "AppState" {
        /// "appid" "10" "UserConfig" { "language" "english" } } gives AppState with appid=10 and
        /// UserConfig, whose child is language=english.
        /// </summary>
        private void PrivateParse(PCSteamFileNode ParentNode)
        {
            PCSteamFileNode? Node = null;
            // Parser
            while (m_SteamFileStringTokenizedIndex < m_SteamFileStringTokenized.Count())
            {
                string CurrentToken = m_SteamFileStringTokenized[m_SteamFileStringTokenizedIndex];
                // Compared before quote trimming, so only an unquoted } ends a block.
                if (m_SteamFileStringTokenized[m_SteamFileStringTokenizedIndex] == "}")
                {
                    break;
                }

                if (Node != null)
                {
                    string trimmedKey = CurrentToken.TrimStart('"');
                    trimmedKey = trimmedKey.TrimEnd('"');

                    if (Node.Key == null)
                    {
                        Node.Key = trimmedKey;
                    }
                    else if (Node.Value == null)
                    {
                        if ("{" == trimmedKey)
                        {
                            PrivateParse(Node);
                            ParentNode.NodeAdd(Node);
                        }
                        else
                        {
                            Node.Value = trimmedKey;
                            ParentNode.NodeAdd(Node);
                        }

                        // A fresh node right after each finished pair lets the next token become
                        // its Key without another brace.
                        Node = new PCSteamFileNode();
                    }
                }
                else if ("{" == CurrentToken || "\n" == CurrentToken)
                {
                    Node = new PCSteamFileNode();
                }

                m_SteamFileStringTokenizedIndex++;
            }
        }
    }

    /// <summary>
    /// The lists are never cleared, so calling Initialize twice appends duplicate entries.
    /// </summary>
    public class PCGameSteamFiles
    {
        private string m_SteamAppsDirectory;
        private List<string> m_SteamAppsDirectoriesList = new List<string>();
        /// <summary>
        /// Each pair is (SteamApps directory, manifest file as returned by GetFiles).
        /// </summary>
        private List<KeyValuePair<string, string>> m_AppManifestFileNameList = new List<KeyValuePair<string, string>>();

        public PCGameSteamFiles()
        {

        }
        public List<string> SteamAppsDirectoriesList
        {
            get
            {
                return m_SteamAppsDirectoriesList;
            }
        }

        public List<KeyValuePair<string,string>> AppManifestFileNameList
        {
            get
            {
                return m_AppManifestFileNameList;
            }
        }

        /// <summary>
        /// The order matters: the path step points m_SteamAppsDirectory at the main SteamApps
        /// folder, where the library step looks for libraryfolders.vdf, and the manifest step scans
        /// the finished directory list.
        /// </summary>
        public bool Initialize()
        {
            if (!PrivateSteamPathGet())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCGameSteamSearch::Initialize | PrivateSteamPathGet() Failed!");
                return false;
            }

            if (!PrivateLibraryFolderFromVdfFileGet())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCGameSteamSearch::Initialize | GameLibraryList is empty");
                return false;
            }

            if (!PrivateAppManifestFileFromSteamAppsGet())
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCGameSteamSearch::Initialize | PrivateAppManifestFileFromSteamAppsGet failed!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the pair's key, the SteamApps directory, for the first manifest whose file name
        /// is appmanifest_Id.acf. Doubled backslashes copied from libraryfolders.vdf are collapsed, e.g.
        /// D:\\Lib\SteamApps becomes D:\Lib\SteamApps. Path is untouched on failure.
        /// </summary>
        public bool AppManifestFilePathGet( string Id, ref string Path )
        {
            foreach( KeyValuePair<string, string> kvp in AppManifestFileNameList )
            {
                if ( PrivateManifestMatchesId(kvp.Value, Id))
                {
                    Path = kvp.Key.Replace("\\\\", "\\");
                    return true;
                }
            }

            LOGGER.Trace(LOG_LEVEL.ERROR, "PCGameSteamSearch::AppManifestFileContentPathGet | SteamId[" + Id + "] not found");

            return false;
        }

        /// <summary>
        /// Parses the first manifest named appmanifest_Id.acf and returns the Value of the first node
        /// anywhere in it keyed Key, e.g. "installdir". A key naming a block gives true with a null
        /// Value. Returns false with Value untouched when no manifest or key matches.
        /// </summary>
        public bool AppManifestFileValueGet(string Id, string Key, ref string Value)
        {
            bool isFileFound = false;
            string fileContent = "";
            foreach (KeyValuePair<string, string> kvp in AppManifestFileNameList)
            {
                if (PrivateManifestMatchesId(kvp.Value, Id))
                {
                    if (PCUtilDirectoriesAndFiles.ReadFileContentToString(kvp.Value, ref fileContent) == false || string.IsNullOrEmpty(fileContent?.Trim('\n', '\t')))
                    {
                        LOGGER.Trace(LOG_LEVEL.ERROR, "PCGameSteamSearch::AppManifestFileContentGet | AppManifestFile[" + Id + "] could not be read");
                        return false;
                    }
                    isFileFound = true;
                    break;
                }
            }

            LOGGER.Trace(LOG_LEVEL.INFO, "PCGameSteamFiles.cs::AppManifestFileValueGet" + AppManifestFileNameList.Count.ToString());

            if ( isFileFound )
            {
                PCSteamFileTree Tree = new PCSteamFileTree(fileContent);

                PCSteamFileNode SteamFileNode = Tree.ParentNode.SearchKey(Key);
                if(SteamFileNode == null)
                {
                    LOGGER.Trace(LOG_LEVEL.ERROR, "PCGameSteamSearch::AppManifestFileContentGet | SteamId[" + Id + "] not found");
                    return false;
                }

                Value = SteamFileNode.Value;
                return true;
            }

            LOGGER.Trace(LOG_LEVEL.ERROR, "PCGameSteamSearch::AppManifestFileContentGet | AppManifestFile[" + Id + "] not found");

            return false;
        }

        /// <summary>
        /// Reads SteamPath under the current user's Valve\Steam registry key, falls back to
        /// SteamEnvParameter.SteamPath, and requires the folder to exist. On success,
        /// m_SteamAppsDirectory becomes the SteamApps subfolder, which is also the list's first
        /// entry.
        /// </summary>
        private bool PrivateSteamPathGet()
        {
            bool PathFound = PCUtilRegistry.GetRegistryValueCurrentUser("SOFTWARE\\Valve\\Steam", "SteamPath", ref m_SteamAppsDirectory);
            m_SteamAppsDirectory = PathFound ? m_SteamAppsDirectory : PCUiUserControlListboxGames.SteamEnvParameter.SteamPath;
            PathFound = PCUtilDirectoriesAndFiles.PathExists(m_SteamAppsDirectory);
            if (PathFound == false)
            {
                return false;
            }

            LOGGER.Trace(LOG_LEVEL.STEAM_GAMES, "PCGameSteamSearch::PrivateSteamPathGet | " + m_SteamAppsDirectory + " Steam Path found");
            m_SteamAppsDirectoriesList.Add(m_SteamAppsDirectory = m_SteamAppsDirectory + "\\SteamApps");

            return true;
        }

        /// <summary>
        /// Adds a SteamApps path for each top-level entry with a numeric key in the first
        /// libraryfolders.vdf found. An entry whose Value is an existing folder is used directly.
        /// Otherwise, each child value that is an existing folder is added. Paths keep the doubled
        /// backslashes written in the file.
        /// </summary>
        private bool PrivateLibraryFolderFromVdfFileGet()
        {
            string[] files = null;
            if (PCUtilDirectoriesAndFiles.GetFiles(m_SteamAppsDirectory, "libraryfolders.vdf", ref files) == false)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCGameSteamSearch::PrivateLibraryFolderFromVdfFileGet | PCUtilDirectories.GetFiles() Failed!");
                return false;
            }

            if (files.Length == 0)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCGameSteamSearch::PrivateLibraryFolderFromVdfFileGet | libraryfolders.vdf is not found!");
                return false;
            }

            string fileContents = "";
            if (PCUtilDirectoriesAndFiles.ReadFileContentToString(files[0], ref fileContents) == false)
            {
                LOGGER.Trace(LOG_LEVEL.ERROR, "PCGameSteamSearch::PrivateLibraryFolderFromVdfFileGet | PCUtilDirectories.ReadFileContentToString() Failed!");
                return false;
            }

            PCSteamFileTree Tree = new PCSteamFileTree(fileContents);
            foreach ( PCSteamFileNode Entry in Tree.ParentNode.Children )
            {
                int UnusedValue = 0;
                if ( int.TryParse( Entry.Key, out UnusedValue ) )
                {
                    if( PCUtilDirectoriesAndFiles.PathExists(Entry.Value) == false )
                    {
                        foreach(PCSteamFileNode Entry2 in Entry.Children)
                        {
                            if (int.TryParse(Entry.Key, out UnusedValue))
                            {
                                if (PCUtilDirectoriesAndFiles.PathExists(Entry2.Value) == true )
                                {
                                    LOGGER.Trace(LOG_LEVEL.STEAM_GAMES, "PCGameSteamSearch::PrivateLibraryFolderFromVdfFileGet | " + Entry2.Value + " steamapps library found");
                                    m_SteamAppsDirectoriesList.Add(Entry2.Value + "\\SteamApps");
                                }
                            }  
                        }

                        // This skips the direct add, so an entry contributes either its children's
                        // paths or its own, never both.
                        continue;
                    }

                    LOGGER.Trace(LOG_LEVEL.STEAM_GAMES, "PCGameSteamSearch::PrivateLibraryFolderFromVdfFileGet | " + Entry.Value + " steamapps library found");

                    m_SteamAppsDirectoriesList.Add(Entry.Value + "\\SteamApps");
                }
            }
            
            return true;
        }

        /// <summary>
        /// Always returns true; a folder with no manifests simply adds nothing.
        /// </summary>
        private bool PrivateAppManifestFileFromSteamAppsGet()
        {
            foreach (var steamappsDir in m_SteamAppsDirectoriesList)
            {
                string[] files = new string[0];
                PCUtilDirectoriesAndFiles.GetFiles(steamappsDir, "*.acf", ref files);
                foreach (var file in files)
                {
                    KeyValuePair<string, string> pairs = new KeyValuePair<string,string>(steamappsDir, file);
                    m_AppManifestFileNameList.Add(pairs);
                    LOGGER.Trace(LOG_LEVEL.STEAM_GAMES, "PCGameSteamSearch::PrivateAppManifestFileFromSteamAppsGet | " + steamappsDir + " [" + file + "]");
                }
            }

            return true;
        }

        private static bool PrivateManifestMatchesId(string ManifestFile, string Id)
        {
            return System.IO.Path.GetFileNameWithoutExtension(PCUtilDirectoriesAndFiles.LeafName(ManifestFile)).Equals("appmanifest_" + Id, StringComparison.OrdinalIgnoreCase);
        }

    }
}
