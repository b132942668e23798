/*
 * Persists a string table, plus any other public string properties of a subclass, to an XML file
 * named after the subclass's type in a Language folder under the current directory. The
 * constructor loads that file, and the finalizer writes it back when the Languages count differs
 * from what was loaded, or always for a LanguageType. Reflection drives both directions: each
 * public property becomes an element, and each LanguageInfo becomes a child of Languages whose
 * elements are its properties. Read and write errors are caught and dropped, so a missing file
 * simply leaves the property defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace DTU.Language
{
    internal class LanguageBase
    {
        #region Properties
        /// <summary>
        /// Keyed by LanguageInfo.ID; when several entries share one ID, only the first read from
        /// the file is kept.
        /// </summary>
        public Dictionary<string, LanguageInfo> Languages { get; set; } = new Dictionary<string, LanguageInfo>();
        #endregion

        /// <summary>
        /// Count of Languages right after loading; the finalizer compares against it to detect
        /// entries added since, so edits that keep the count unchanged are not saved for other
        /// subclasses.
        /// </summary>
        private int mLangCounter;

        public LanguageBase()
        {
            LoadXML();
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes the object, so when the save happens is
        /// not under the program's control.
        /// </summary>
        ~LanguageBase()
        {
            if ((this.mLangCounter != this.Languages.Count) || (this is LanguageType))
                SaveToXML();
        }

        /// <summary>
        /// Writes Language/&lt;TypeName&gt;.xml, creating the folder first; the file is rebuilt
        /// from scratch, so anything not held in a public property is lost.
        /// </summary>
        public void SaveToXML()
        {
            string pName = GetType().Name;
            string filePath = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "Language");
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);
            filePath = System.IO.Path.Combine(filePath, String.Format("{0}.xml", pName));
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = doc.CreateXmlDeclaration("1.0", null, null);
                xmldecl.Encoding = "utf-8";
                doc.AppendChild(xmldecl);
                XmlElement root = doc.CreateElement(pName);
                doc.AppendChild(root);
                foreach (PropertyInfo pInfo in this.GetType().GetProperties())
                {
                    XmlElement propertyElement = doc.CreateElement(pInfo.Name);
                    // Languages is the one property that is not written as plain text: each entry
                    // becomes a LanguageInfo element with one child per LanguageInfo property, and
                    // null values give empty elements.
                    if (pInfo.Name == "Languages")
                    {
                        Dictionary<string, LanguageInfo> langs = this.Languages;
                        foreach (KeyValuePair<string, LanguageInfo> kv in langs)
                        {
                            XmlElement objectElement = doc.CreateElement("LanguageInfo");
                            foreach (PropertyInfo objInfo in kv.Value.GetType().GetProperties())
                            {
                                XmlElement innerObjectElement = doc.CreateElement(objInfo.Name);
                                object objValue = objInfo.GetValue(kv.Value, null);
                                if (objValue != null)
                                    innerObjectElement.InnerText = objValue.ToString();
                                objectElement.AppendChild(innerObjectElement);
                            }
                            propertyElement.AppendChild(objectElement);
                        }
                        root.AppendChild(propertyElement);
                    }
                    else
                    {
                        // Every other property is saved through ToString, which only round-trips
                        // for string properties because LoadXML assigns the element text directly.
                        propertyElement.InnerText = pInfo.GetValue(this, null).ToString();
                        root.AppendChild(propertyElement);
                    }
                }
                doc.Save(filePath);
            }
            catch { }
        }

        /// <summary>
        /// Reads the same path SaveToXML writes; the folder is created even when only reading.
        /// </summary>
        private void LoadXML()
        {
            string pName = GetType().Name;
            string filePath = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "Language");
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);
            filePath = System.IO.Path.Combine(filePath, String.Format("{0}.xml", pName));
            try
            {
                if (!File.Exists(filePath))
                    return;
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the file are not fetched.
                doc.XmlResolver = null;
                doc.Load(filePath);
                if (doc.DocumentElement == null)
                    return;
                if (doc.DocumentElement.ChildNodes.Count == 0)
                    return;
                for (int i = 0; i < doc.DocumentElement.ChildNodes.Count; i++)
                {
                    // Comments and other nodes that are not elements are skipped, at every level.
                    XmlElement ele = doc.DocumentElement.ChildNodes[i] as XmlElement;
                    if (ele == null)
                        continue;
                    if (ele.Name == "Languages")
                    {
                        // Clearing first means a Languages element in the file replaces the
                        // in-memory table rather than merging with it.
                        this.Languages.Clear();
                        for (int ii = 0; ii < ele.ChildNodes.Count; ii++)
                        {
                            XmlElement objEle = ele.ChildNodes[ii] as XmlElement;
                            if (objEle == null)
                                continue;
                            // An entry with more child elements than LanguageInfo has properties
                            // (six) is dropped whole.
                            if (objEle.SelectNodes("*").Count <= typeof(LanguageInfo).GetProperties().Length)
                            {
                                LanguageInfo obj = new LanguageInfo();
                                for (int iii = 0; iii < objEle.ChildNodes.Count; iii++)
                                {
                                    XmlElement inObjEle = objEle.ChildNodes[iii] as XmlElement;
                                    if (inObjEle == null)
                                        continue;
                                    // Child names that match no LanguageInfo property are ignored;
                                    // matches are set as strings, which fits because every
                                    // LanguageInfo property is a string.
                                    PropertyInfo info = obj.GetType().GetProperty(inObjEle.Name);
                                    if (info != null)
                                        info.SetValue(obj, inObjEle.InnerText, null);
                                }
                                // Entries lacking an ID element keep the empty default ID, so only
                                // the first of those is kept.
                                if (!this.Languages.ContainsKey(obj.ID))
                                    this.Languages.Add(obj.ID, obj);
                            }
                        }
                    }
                    else
                    {
                        // Root children other than Languages set the property of the same name
                        // with raw text; a property that cannot take a string throws, and the
                        // catch below stops loading there.
                        PropertyInfo info = this.GetType().GetProperty(ele.Name);
                        if (info != null)
                            info.SetValue(this, ele.InnerText, null);
                    }
                }
            }
            catch { }
            finally
            {
                // Runs even after an exception, so the baseline count reflects whatever was loaded
                // before the failure.
                this.mLangCounter = this.Languages.Count;
            }
        }
    }

    /// <summary>
    /// One row of the string table: ID identifies the text, and the other property names match
    /// LanguageEnum member names, which lets LanguageService pick a column by reflection from the
    /// stored language name.
    /// </summary>
    internal class LanguageInfo
    {
        #region Properties

        public string ID { get; set; } = "";
        public string English { get; set; } = "";
        public string Chinese { get; set; } = "";
        public string French { get; set; } = "";
        public string Japanese { get; set; } = "";
        public string Thai { get; set; } = "";
    }
    #endregion
}
