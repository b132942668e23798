/*
 * Keeps the tool's settings in one shared XmlDocument that mirrors Options.cfg in the working
 * directory. Load replaces the document with the file's contents, the properties read and write
 * element text under Options/LocalWay and Options/DefaultDirectory, and Save writes the whole
 * document back. Every getter and setter creates any missing parent or value element on demand. A
 * getter that finds no value stores its default before returning it, so defaults reach the file on
 * the next Save. Call Load before reading settings, or the values read are defaults that Load then
 * discards.
 */
using System.Xml;
using System.IO;

namespace DTU.Common
{
    /// <summary>
    /// 工具选项的配置类
    /// </summary>
    public static class Options
    {
        #region 字段声明

        /// <summary>
        /// The path is fixed once, when the class is first used, so a later change of the working
        /// directory does not move the file.
        /// </summary>
        private static string OptionsPath = Path.Combine(Directory.GetCurrentDirectory(), "Options.cfg");
        /// <summary>
        /// Single document shared by every property. Nothing is read from disk until Load runs.
        /// </summary>
        private static XmlDocument XmlDoc = new XmlDocument();

        private const string RootNodeName = "Options";
        private const string LocalWayNodeName = "LocalWay";
        private const string PortNameNodeName = "PortName";
        private const string BaudrateNodeName = "Baudrate";
        private const string OverTimeNodeName = "OverTime";
        private const string DefaultDirectoryNodeName = "DefaultDirectory";
        private const string ProjectFileNameNodeName = "ProjectFileName";

        #endregion

        #region 属性声明

        /// <summary>
        /// Creates and appends the Options root on first access when the document is empty, so
        /// child lookups never see a null root.
        /// </summary>
        private static XmlElement RootNode
        {
            get
            {
                if (XmlDoc.DocumentElement == null)
                {
                    XmlElement pRootNode = XmlDoc.CreateElement(RootNodeName);
                    XmlDoc.AppendChild(pRootNode);
                }
                return XmlDoc.DocumentElement;
            }
        }

        private static XmlElement LocalWayNode
        {
            get
            {
                // The indexer returns the first child element with that name, or null when there
                // is none.
                XmlElement pLocalWayNode = RootNode[LocalWayNodeName];
                if (pLocalWayNode == null)
                {
                    pLocalWayNode = XmlDoc.CreateElement(LocalWayNodeName);
                    RootNode.AppendChild(pLocalWayNode);
                }
                return pLocalWayNode;
            }
        }

        public static string PortName
        {
            get
            {
                XmlElement pPortNameNode = LocalWayNode[PortNameNodeName];
                if (pPortNameNode == null)
                {
                    // Writes the default through the setter, so the element exists afterwards and
                    // is saved with the rest of the document.
                    PortName = "COM1";
                    return "COM1";
                }
                else
                    return pPortNameNode.InnerText;
            }
            set 
            {
                XmlElement pPortNameNode = LocalWayNode[PortNameNodeName];
                if (pPortNameNode == null)
                {
                    pPortNameNode = XmlDoc.CreateElement(PortNameNodeName);
                    LocalWayNode.AppendChild(pPortNameNode);
                }
                pPortNameNode.InnerText = value;            
            }
        }

        /// <summary>
        /// Stored as text. The default 115200 is stored when the element is missing, and text that
        /// is not a whole number makes the getter throw from int.Parse.
        /// </summary>
        public static int Baudrate
        {
            get
            {
                XmlElement pBaudrateNode = LocalWayNode[BaudrateNodeName];
                if (pBaudrateNode == null)
                {
                    Baudrate = 115200;
                    return 115200;
                }
                else
                    return int.Parse(pBaudrateNode.InnerText);
            }
            set
            {
                XmlElement pBaudrateNode = LocalWayNode[BaudrateNodeName];
                if (pBaudrateNode == null)
                {
                    pBaudrateNode = XmlDoc.CreateElement(BaudrateNodeName);
                    LocalWayNode.AppendChild(pBaudrateNode);
                }
                pBaudrateNode.InnerText = value.ToString();
            }
        }

        /// <summary>
        /// Follows the same create-on-read pattern as Baudrate, defaulting to 6000 and also parsed
        /// with int.Parse.
        /// </summary>
        public static int OverTime
        {
            get
            {
                XmlElement pNode = LocalWayNode[OverTimeNodeName];
                if (pNode == null)
                {
                    OverTime = 6000;
                    return 6000;
                }
                else
                    return int.Parse(pNode.InnerText);
            }
            set
            {
                XmlElement pNode = LocalWayNode[OverTimeNodeName];
                if (pNode == null)
                {
                    pNode = XmlDoc.CreateElement(OverTimeNodeName);
                    LocalWayNode.AppendChild(pNode);
                }
                pNode.InnerText = value.ToString();
            }
        }

        /// <summary>
        /// Parent element for ProjectFileName, kept directly under the root beside LocalWay.
        /// </summary>
        private static XmlElement DefaultDirectoryNode
        {
            get
            {
                XmlElement pDefaultDirectoryNode = RootNode[DefaultDirectoryNodeName];
                if (pDefaultDirectoryNode == null)
                {
                    pDefaultDirectoryNode = XmlDoc.CreateElement(DefaultDirectoryNodeName);
                    RootNode.AppendChild(pDefaultDirectoryNode);
                }
                return pDefaultDirectoryNode;
            }
        }

        /// <summary>
        /// Defaults to DTU_Template.xml when unset. Only the name is stored, and this class does
        /// not check that such a file exists.
        /// </summary>
        public static string ProjectFileName
        {
            get
            {
                XmlElement pProjectFileNameNode = DefaultDirectoryNode[ProjectFileNameNodeName];
                if (pProjectFileNameNode == null)
                {
                    ProjectFileName = "DTU_Template.xml";
                    return "DTU_Template.xml";
                }
                else
                    return pProjectFileNameNode.InnerText;
            }
            set
            {
                XmlElement pProjectFileNameNode = DefaultDirectoryNode[ProjectFileNameNodeName];
                if (pProjectFileNameNode == null)
                {
                    pProjectFileNameNode = XmlDoc.CreateElement(ProjectFileNameNodeName);
                    DefaultDirectoryNode.AppendChild(pProjectFileNameNode);
                }
                pProjectFileNameNode.InnerText = value;
            }
        }


        #endregion

        #region 方法定义

        /// <summary>
        /// Returns false without touching the document when the file is missing, and also false
        /// when XmlDocument.Load throws, for example on malformed XML. True means the document now
        /// holds the file's contents.
        /// </summary>
        public static bool Load()
        {
            if (!File.Exists(OptionsPath))
            {
                return false;
            }

            try
            {
                XmlDoc.Load(OptionsPath);
            }
            catch
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Writes the whole document to OptionsPath, including any defaults created by getters,
        /// overwriting the existing file.
        /// </summary>
        public static void Save()
        {
            if (!Directory.Exists(Directory.GetCurrentDirectory()))
            {
                Directory.CreateDirectory(Directory.GetCurrentDirectory());
            }

            XmlDoc.Save(OptionsPath);
        }

        /// <summary>
        /// Lets other code in the assembly create elements owned by the shared document, since an
        /// XmlDocument only accepts nodes it created itself.
        /// </summary>
        internal static XmlElement CreateElement(string name)
        {
            return XmlDoc.CreateElement(name);
        }

        #endregion

    }
}
