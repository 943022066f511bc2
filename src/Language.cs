/*
 * Keeps the control's English texts in one shared instance. That instance is made with the class,
 * and the constructor is private, so GetInstance is the only way to reach it. GetText looks a text
 * up by its id.
 */
using System.Collections.Generic;

namespace CommonLibrary
{
    /// <summary>
    /// The English texts of the area-setting control, by id.
    /// </summary>
    public class Language
    {
        private static readonly Language instance = new Language();

        private readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            { "IDS_CMS_ADD", "Add" },
            { "IDS_CMS_DELETE", "Delete" },
            { "IDS_CMS_DELETE_ALL", "Delete All" },
            { "IDS_CMS_AREA_DELETE_ALL", "Delete the whole area of this camera?" },
            { "IDS_CMS_AREA_SETTING_MAX", "Areas can be set for at most four cameras." }
        };

        private Language()
        {
        }

        public static Language GetInstance()
        {
            return instance;
        }

        public string GetText(string id)
        {
            // An id that is not in the table throws KeyNotFoundException; it does not return null.
            return texts[id];
        }
    }
}
