/*
 * Stores the chosen language as a LanguageInfo property name plus a note, saved to
 * LanguageType.xml on every finalization.
 */
namespace DTU.Language
{
    internal class LanguageType : LanguageBase
    {
        #region Properties
        public string MutiLanguageNote { get; set; } = "默认语言：中文-Chinese  英文-English  法文-French  日文-Japanese  泰文-Thai";
        public string DefaultLanguage { get; set; } = "English";
        #endregion
    }
}
