/*
 * Maps each property name that a Display attribute gives to the localized text under the identical
 * key, with no caching between reads, so a caption changes as soon as the key's text or the
 * current language does.
 */
namespace Torlatec.ClientTools.DataModel
{
    /// <summary>
    /// Static label texts. Display attributes that name ResourceType TableFieldsText resolve their Name
    /// to a property here. Each read does a fresh Localization lookup, so labels follow the current
    /// language.
    /// </summary>
    public static class TableFieldsText
    {
        public static string BlockedOnEdit { get { return Torlatec.ClientTools.Localization.lookup("BlockedOnEdit"); } }
        public static string Format { get { return Torlatec.ClientTools.Localization.lookup("Format"); } }
        public static string GroupName { get { return Torlatec.ClientTools.Localization.lookup("GroupName"); } }
        public static string Hide { get { return Torlatec.ClientTools.Localization.lookup("Hide"); } }
        public static string IsCSharp { get { return Torlatec.ClientTools.Localization.lookup("IsCSharp"); } }
        public static string Mandatory { get { return Torlatec.ClientTools.Localization.lookup("Mandatory"); } }
        /// <summary>
        /// Name reads the same key as ProjectText.Name, so the two classes share one caption text.
        /// </summary>
        public static string Name { get { return Torlatec.ClientTools.Localization.lookup("Name"); } }
        /// <summary>
        /// OnPropertyChange and OnlyRunOnPropertyChange are distinct keys; the longer key is not
        /// built from the shorter one, so each needs its own entry among the texts.
        /// </summary>
        public static string OnPropertyChange { get { return Torlatec.ClientTools.Localization.lookup("OnPropertyChange"); } }
        public static string OnlyRunOnPropertyChange { get { return Torlatec.ClientTools.Localization.lookup("OnlyRunOnPropertyChange"); } }
        public static string Prompt { get { return Torlatec.ClientTools.Localization.lookup("Prompt"); } }
        public static string Property { get { return Torlatec.ClientTools.Localization.lookup("Property"); } }
        public static string RemoveCheckmarkInHeader { get { return Torlatec.ClientTools.Localization.lookup("RemoveCheckmarkInHeader"); } }
        public static string Script { get { return Torlatec.ClientTools.Localization.lookup("Script"); } }
        public static string ShowInDropdown { get { return Torlatec.ClientTools.Localization.lookup("ShowInDropdown"); } }
        /// <summary>
        /// TableNo, Type and Value are short keys looked up exactly as written, and whatever text
        /// Localization holds for them is returned as it is.
        /// </summary>
        public static string TableNo { get { return Torlatec.ClientTools.Localization.lookup("TableNo"); } }
        public static string Type { get { return Torlatec.ClientTools.Localization.lookup("Type"); } }
        public static string Value { get { return Torlatec.ClientTools.Localization.lookup("Value"); } }
    }
}
