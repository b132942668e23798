/*
 * Translates WinForms interface text through a string table keyed by each text's English form,
 * with the target column chosen by the language name stored in LanguageType. InitiMultiLanguages
 * walks a control tree recursively and, for each control or item, rewrites chosen string
 * properties by reflection through GetLanguageString. A lookup that misses adds an entry holding
 * only the English text and returns the English unchanged, so the table grows as screens are
 * translated and LanguageBase can later save it to LanguageUI.xml. Both tables are loaded from XML
 * when the static fields are initialized.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

namespace DTU.Language
{
    public class LanguageService
    {
        #region Properties
        public enum LanguageEnum
        {
            Chinese,
            English,
            French,
            Japanese,
            Thai
        }

        /// <summary>
        /// The getter parses the stored name, so a name in LanguageType.xml that is not a
        /// LanguageEnum member throws here.
        /// </summary>
        public static LanguageEnum DefaultLanguage
        {
            get
            {
                return (LanguageEnum)System.Enum.Parse(typeof(LanguageEnum), mLangType.DefaultLanguage);
            }
            set
            {
                mLangType.DefaultLanguage = value.ToString();
            }
        }
        #endregion

        private static LanguageType mLangType = new LanguageType();
        private static LanguageUI mLangUI = new LanguageUI();

        /// <summary>
        /// Example: with DefaultLanguage "French" and an entry whose French is empty, the
        /// reflection read gives "" and the English text is returned instead.
        /// </summary>
        private static string GetLanguageString(string pID, string pEnglish)
        {
            //加载语言，如果不存在，就加入
            string lang = string.Empty;
            Dictionary<string, LanguageInfo> langs = mLangUI.Languages;
            if (langs.ContainsKey(pID))
            {
                LanguageInfo info = langs[pID];
                // A stored language name that matches no LanguageInfo property leaves lang empty,
                // which also falls back to English.
                PropertyInfo pInfo = info.GetType().GetProperty(mLangType.DefaultLanguage);
                if (pInfo != null)
                    lang = pInfo.GetValue(info, null).ToString();
            }
            else
            {
                LanguageInfo info = new LanguageInfo();
                info.ID = pID;
                info.English = pEnglish;
                // Adding the new ID raises the Languages count above the loaded baseline, which is
                // what makes LanguageBase save the table on finalization.
                langs.Add(pID, info);
            }
            return (!string.IsNullOrEmpty(lang)) ? lang : pEnglish;
        }

        /// <summary>
        /// The English text doubles as the ID, so two identical English strings share one
        /// translation.
        /// </summary>
        public static string GetLanguageString(string pEnglish)
        {
            return GetLanguageString(pEnglish, pEnglish);
        }

        /// <summary>
        /// 加载指定对象的某一属性多语言
        /// </summary>
        /// <param name="pObject"></param>
        /// <param name="pPropertyName"></param>
        private static void InitiPropertyLanguage(object pObject, string pPropertyName)
        {
            PropertyInfo info = pObject.GetType().GetProperty(pPropertyName);
            if (info != null)
            {
                // Null or empty property values are left alone, and so are properties the object
                // does not have.
                string pText = (info.GetValue(pObject, null) ?? string.Empty).ToString();
                if (!string.IsNullOrEmpty(pText))
                    info.SetValue(pObject, GetLanguageString(pText), null);
            }
        }

        private static void InitiObjectLanguage(object pObject)
        {
            // These controls keep their Text untranslated; a TextBox gets only a property named
            // WatermarkText, if its type has one, so typed content is not replaced.
            if ((pObject is NumericUpDown) ||
                (pObject is ComboBox) ||
                (pObject is ListBox))
                return;
            else if ((pObject is TextBox))
            {
                InitiPropertyLanguage(pObject, "WatermarkText");
                return;
            }
            else if (pObject is DataGridViewColumn)
            {
                InitiPropertyLanguage(pObject, "HeaderText");
                InitiPropertyLanguage(pObject, "ToolTipText");
                // The return changes nothing, since nothing follows the if-chain for columns
                // either way.
                if (pObject is DataGridViewTextBoxColumn)
                {
                    InitiPropertyLanguage(pObject, "WatermarkText");
                    return;
                }
            }
            else
            {
                // Each missing property is skipped by InitiPropertyLanguage, so listing names a
                // control lacks is harmless.
                InitiPropertyLanguage(pObject, "Text");
                InitiPropertyLanguage(pObject, "Tooltip");
                InitiPropertyLanguage(pObject, "ToolTipText");
            }
        }

        /// <summary>
        /// Only the top-level items of an attached ContextMenuStrip are translated; nested
        /// drop-down items are not visited.
        /// </summary>
        private static void InitiSpecialControlText(Control pControl)
        {
            if (pControl == null)
                return;
            PropertyInfo info = pControl.GetType().GetProperty("ContextMenuStrip");
            if (info != null)
            {
                object value = info.GetValue(pControl, null);
                if (value != null)
                {
                    ContextMenuStrip cms = value as ContextMenuStrip;
                    for (int i = 0; i < cms.Items.Count; i++)
                        InitiObjectLanguage(cms.Items[i]);
                }
            }
        }

        /// <summary>
        /// 根据默认语言，加载指定窗体的多语言界面
        /// </summary>
        /// <param name="pControl"></param>
        public static void InitiMultiLanguages(Control pControl)
        {
            // Forms, Panels and other containers translate their own text and then recurse into
            // children; a ToolStrip translates only its ToolStripButton items, and ListView and
            // DataGridView translate only their columns, not their own Text.
            InitiSpecialControlText(pControl);
            if (pControl is Form)
            {
                InitiObjectLanguage(pControl);
                foreach (Control ctrl in pControl.Controls)
                    InitiMultiLanguages(ctrl);
            }
            else if (pControl is Panel)
            {
                InitiObjectLanguage(pControl);
                foreach (Control ctrl in pControl.Controls)
                    InitiMultiLanguages(ctrl);
            }
            else if (pControl is ToolStrip)
            {
                foreach (ToolStripItem item in (pControl as ToolStrip).Items)
                    if (item is ToolStripButton)
                        InitiObjectLanguage(item);
            }
            else if (pControl is ListView)
            {
                for (int i = 0; i < (pControl as ListView).Columns.Count; i++)
                    InitiObjectLanguage((pControl as ListView).Columns[i]);
            }
            else if (pControl is DataGridView)
            {
                for (int i = 0; i < (pControl as DataGridView).Columns.Count; i++)
                    InitiObjectLanguage((pControl as DataGridView).Columns[i]);
            }
            else
            {
                InitiObjectLanguage(pControl);
                for (int i = 0; i < pControl.Controls.Count; i++)
                    InitiMultiLanguages(pControl.Controls[i]);
            }
        }
    }
}
