/*
 * A project template: the parameter pages (UIScheme) and the item lists of their combo boxes
 * (ComboBoxScheme), read from an XML file by XmlSerializer.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace DTU.Scheme
{
    public class CommandScheme
    {
        public List<CommandGroup> UIScheme { get; set; } = new List<CommandGroup>();
        public List<ComboBoxGroup> ComboBoxScheme { get; set; } = new List<ComboBoxGroup>();

        /// <summary>
        /// Reads a template file; throws when the file is not a template, leaving this one as it was.
        /// </summary>
        public void LoadScheme(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                CommandScheme scheme = (CommandScheme)new XmlSerializer(typeof(CommandScheme)).Deserialize(stream);
                UIScheme = scheme.UIScheme;
                ComboBoxScheme = scheme.ComboBoxScheme;
            }
        }
    }

    /// <summary>
    /// One page: UIType picks the page's control (1 GeneralRW, 2 HJ212, 3 AutoQuery, 4 Function,
    /// 5 GeneralRW for servers, 6 Home).
    /// </summary>
    public class CommandGroup
    {
        public string GroupName { get; set; }
        public int UIType { get; set; }
        public List<CommandItem> CommandList { get; set; } = new List<CommandItem>();
    }

    /// <summary>
    /// One parameter. EditorFormat "1" is text (ValueLimit its maximum length), "2" a combo box
    /// (ValueLimit the ComboBoxGroup's name), "3" a number (ValueLimit "min,max").
    /// </summary>
    public class CommandItem
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Remark { get; set; }
        public string EditorFormat { get; set; }
        public string ValueLimit { get; set; }
    }

    public class ComboBoxGroup
    {
        public string GroupName { get; set; }
        public List<string> ComboBoxItems { get; set; } = new List<string>();
    }
}
