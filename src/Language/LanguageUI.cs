/*
 * Adds no members; its type name makes LanguageBase keep the interface string table in
 * LanguageUI.xml.
 */
namespace DTU.Language
{
    internal class LanguageUI : LanguageBase
    {
    }
}
