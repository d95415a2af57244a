/*
 * Converts access rights between enum flags, text names and arrays. The text names come from one
 * hand-built map created on first use. The reverse map, the ordered list and the per-value array
 * cache are all derived from it, so a right added to the text map shows up in all of them. Parsing
 * ORs the named flags together. Formatting to text and splitting to an array both include each
 * named right that shares any bit with the input.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace AlraVia.Customization.Model.DataDict
{
    public static class AccessRightsUtil
    {
        /// <summary>
        /// Keys are matched case-sensitively by the default string comparer, so "print" is
        /// rejected.
        /// </summary>
        private static IDictionary<string, AccessRights> textToModelAccessRightMap = null;

        private static IDictionary<string, AccessRights> TextToModelAccessRightMap
        {
            get
            {
                if (textToModelAccessRightMap == null)
                {
                    textToModelAccessRightMap = new Dictionary<string, AccessRights>();
                    textToModelAccessRightMap.Add("PROPERTY_READ", AccessRights.PropertyRead);
                    textToModelAccessRightMap.Add("PROPERTY_WRITE", AccessRights.PropertyWrite);
                    textToModelAccessRightMap.Add("CONTENT_READ", AccessRights.ContentRead);
                    textToModelAccessRightMap.Add("CONTENT_WRITE", AccessRights.ContentWrite);
                    textToModelAccessRightMap.Add("NOTE_READ", AccessRights.NoteRead);
                    textToModelAccessRightMap.Add("NOTE_WRITE", AccessRights.NoteWrite);
                    textToModelAccessRightMap.Add("ANNO_READ", AccessRights.AnnoRead);
                    textToModelAccessRightMap.Add("ANNO_WRITE", AccessRights.AnnoWrite);
                    textToModelAccessRightMap.Add("ACL_READ", AccessRights.AclRead);
                    textToModelAccessRightMap.Add("ACL_WRITE", AccessRights.AclWrite);
                    textToModelAccessRightMap.Add("DELETE", AccessRights.Delete);
                    textToModelAccessRightMap.Add("CREATE", AccessRights.Create);
                    textToModelAccessRightMap.Add("UNLOCK", AccessRights.Unlock);
                    textToModelAccessRightMap.Add("UNDO_CHECK_OUT", AccessRights.UndoCheckOut);
                    textToModelAccessRightMap.Add("LINK", AccessRights.Link);
                    textToModelAccessRightMap.Add("PROJECT_ADMIN_READ", AccessRights.ProjectAdminRead);
                    textToModelAccessRightMap.Add("PROJECT_ADMIN_MODIFY_GUI_PROFILES", AccessRights.ProjectAdminModifyGuiProfiles);
                    textToModelAccessRightMap.Add("PROJECT_ADMIN_MANAGE_USER_GROUPS", AccessRights.ProjectAdminManageUserGroups);
                    textToModelAccessRightMap.Add("PROJECT_ADMIN_FULL", AccessRights.ProjectAdminFull);
                    textToModelAccessRightMap.Add("SAVE_TO_FILE", AccessRights.SaveToFile);
                    textToModelAccessRightMap.Add("PRINT", AccessRights.Print);
                    textToModelAccessRightMap.Add("COPY_TO_CLIPBOARD", AccessRights.CopyToClipboard);
                    textToModelAccessRightMap.Add("MAIL_AS_ATTACHMENT", AccessRights.MailAsAttachment);
                    textToModelAccessRightMap.Add("MAIL_AS_LINK", AccessRights.MailAsLink);
                }
                return textToModelAccessRightMap;
            }
        }

        /// <summary>
        /// Filled from the text map with the indexer rather than Add, so a value named twice keeps
        /// one name instead of throwing.
        /// </summary>
        private static IDictionary<AccessRights, string> modelToTextAccessRightMap = null;

        private static IDictionary<AccessRights, string> ModelToTextAccessRightMap
        {
            get
            {
                if (modelToTextAccessRightMap == null)
                {
                    modelToTextAccessRightMap = new Dictionary<AccessRights, string>();
                    foreach(KeyValuePair<string, AccessRights> kvPair in TextToModelAccessRightMap)
                    {
                        modelToTextAccessRightMap[kvPair.Value] = kvPair.Key;
                    }
                }

                return modelToTextAccessRightMap;
            }
        }

        private static IList<AccessRights> orderedAccessRights = null;
        /// <summary>
        /// Enum.GetValues returns members sorted by value, so this list is in ascending numeric
        /// order. Members that have no text name are dropped.
        /// </summary>
        public static IList<AccessRights> OrderedAccessRights
        {
            get
            {
                if (orderedAccessRights == null)
                {
                    orderedAccessRights = new List<AccessRights>();
                    foreach (AccessRights right in Enum.GetValues(typeof(AccessRights)))
                    {
                        if (ModelToTextAccessRightMap.ContainsKey(right))
                        {
                            orderedAccessRights.Add(right);
                        }
                    }
                }
                return orderedAccessRights;
            }
        }

        /// <summary>
        /// Splits on commas; if that gives a single piece, it retries on '|', so "PRINT|DELETE"
        /// parses to Print|Delete. Mixed input such as "PRINT,DELETE|LINK" keeps the comma split
        /// and throws on "DELETE|LINK". Pieces are not trimmed, so "PRINT, DELETE" throws on "
        /// DELETE", and an empty string throws because "" is unknown. "ALL" adds AccessRights.All;
        /// any other unknown piece raises FormatException.
        /// </summary>
        public static AccessRights ToModelAccessRights(string accessRightsAsText)
        {
            AccessRights accessRights = AccessRights.None;
            char[] delimiter = new char[] { ',' };
            string[] textAccessRights = accessRightsAsText.Split(delimiter);
            if (textAccessRights.Length <= 1)
            {
                delimiter = new char[] { '|' };
                textAccessRights = accessRightsAsText.Split(delimiter);
            }
            foreach (string textAccessRight in textAccessRights)
            {
                AccessRights modelAccessRight = AccessRights.None;
                if (TextToModelAccessRightMap.TryGetValue(textAccessRight, out modelAccessRight))
                {
                    // Flags accumulate with OR, so a repeated name such as "PRINT,PRINT" is
                    // harmless.
                    accessRights |= modelAccessRight;
                }
                else
                {
                    if ("ALL".Equals(textAccessRight))
                        accessRights |= AccessRights.All;
                    else throw new FormatException("cannot parse AccessRight '" + accessRightsAsText + "'. unknown right '" + textAccessRight + "'.");
                }
            }
            return accessRights;
        }

        /// <summary>
        /// Adds every named right that shares any bit with the input, separated by commas. The
        /// names follow the dictionary's enumeration order, not the OrderedAccessRights order. None
        /// gives an empty string.
        /// </summary>
        public static string ToTextAccessRights(AccessRights accessRights)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("");
            bool first = true;
            foreach (KeyValuePair<AccessRights, String> access in ModelToTextAccessRightMap)
            {
                if ((accessRights & access.Key) != 0)
                {
                    if (!first)
                    {
                        sb.Append(",");
                    }
                    else
                    {
                        first = false;
                    }
                    sb.Append(access.Value);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Keyed by the exact flag value. The stored array is handed to every later caller, so
        /// callers must not modify it.
        /// </summary>
        private static IDictionary<AccessRights, AccessRights[]> toArrayAccessRightMap =
            new Dictionary<AccessRights, AccessRights[]>();

        /// <summary>
        /// The result order follows OrderedAccessRights, so for Delete|Print the array holds those
        /// two members sorted by numeric value. Each distinct input is computed once and then
        /// served from the cache.
        /// </summary>
        public static AccessRights[] ToArray(AccessRights accessRights)
        {
            AccessRights[] result = null;
            if (!toArrayAccessRightMap.TryGetValue(accessRights, out result))
            {
                List<AccessRights> ar = new List<AccessRights>();
                foreach (AccessRights access in OrderedAccessRights)
                {
                    if ((accessRights & access) != 0)
                    {
                        ar.Add(access);
                    }
                }
                result = ar.ToArray();
                toArrayAccessRightMap[accessRights] = result;
            }
            return result;
        }

        /// <summary>
        /// Returns null when the resource has no entry for the key.
        /// </summary>
        public static string GetDisplayName(AccessRights accessRight)
        {
            return DorraTec.GetString("AccessRights." + accessRight);
        }
    }
}
