/*
 * Holds the attributes of one SharePoint list, read from an XML list node, and works out the
 * list's ListFormat from them. The XmlNode constructor copies the attributes into fields and then
 * calls IdentifyFormat. IdentifyFormat tries the feature ID table first, then the server template
 * table, and finally guesses from the base type, clearing clearlyIdentified when it has to guess.
 * SelectSharePointListDialog builds one instance per list and keeps it in the ListViewItem's Tag.
 * It filters on Format, Hidden and ClearlyIdentified and hands the chosen instance back to its
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace DrabeTix.SharePoint.Adapter
{
    /// <summary>
    /// Provides SharePoint list informations.
    /// </summary>
    [Serializable]
    public class ListInformation: ICloneable
    {
        /// <summary>
        /// Lookup from feature ID text to list format. GetFormatByFeatureID strips braces and
        /// upper-cases its input before looking it up here, and IdentifyFormat consults it first.
        /// </summary>
        private static readonly Dictionary<string, ListFormat> featureIDs = new Dictionary<string, ListFormat>
        {
                {"00BFEA71-52D4-45B3-B544-B1C71B620109", ListFormat.PictureLibrary},
                {"00BFEA71-DE22-43B2-A848-C05709900100", ListFormat.CustomList},
                {"00BFEA71-E717-4E80-AA17-D0C71B360101", ListFormat.DocumentLibrary},
                {"00BFEA71-D1CE-42de-9C63-A44004CE0104", ListFormat.AnnouncementsList},
                {"00BFEA71-7E6D-4186-9BA8-C047AC750105", ListFormat.ContactsList},
                {"00BFEA71-F381-423D-B9D1-DA7A54C50110", ListFormat.DataSourceLibrary},
                {"00BFEA71-6A49-43FA-B535-D15C05500108", ListFormat.DiscussionsList},
                {"00BFEA71-EC85-4903-972D-EBE475780106", ListFormat.EventsList},
                {"00BFEA71-513D-4CA0-96C2-6A47775C0119", ListFormat.GanttTasksList},
                {"00BFEA71-3A1D-41D3-A0EE-651D11570120", ListFormat.GridList},
                {"00BFEA71-5932-4F9C-AD71-1557E5751100", ListFormat.IssuesList},
                {"00BFEA71-2062-426C-90BF-714C59600103", ListFormat.LinksList},
                {"00BFEA71-F600-43F6-A895-40C0DE7B0117", ListFormat.NoCodeWorkflowLibrary},
                {"00BFEA71-EB8A-40B1-80C7-506BE7590102", ListFormat.SurveysList},
                {"00BFEA71-A83E-497E-9BA0-7A5C597D0107", ListFormat.TasksList},
                {"00BFEA71-C796-4402-9F2F-0EB9A6E71B18", ListFormat.WebPageLibrary},
                {"00BFEA71-2D77-4A75-9FCA-76516689E21A", ListFormat.WorkflowProcessLibrary},
                {"00BFEA71-4EA5-48D4-A4AD-305CF7030140", ListFormat.WorkflowHistoryList},
                {"00BFEA71-1E1D-4562-B56A-F05371BB0115", ListFormat.XmlFormLibrary}
        };

        /// <summary>
        /// Lookup from server template ID text to list format. The key must match the attribute
        /// text exactly, and IdentifyFormat only uses this table when the feature ID gives no
        /// match.
        /// </summary>
        private static readonly Dictionary<string, ListFormat> templateIDs = new Dictionary<string, ListFormat>
        {
                { "100", ListFormat.CustomList},
                { "101", ListFormat.DocumentLibrary},
                { "102", ListFormat.SurveysList},
                { "103", ListFormat.LinksList},
                { "104", ListFormat.AnnouncementsList},
                { "105", ListFormat.ContactsList},
                { "106", ListFormat.EventsList},
                { "107", ListFormat.TasksList},
                { "108", ListFormat.DiscussionsList},
                { "109", ListFormat.PictureLibrary},
                { "110", ListFormat.DataSourceLibrary},
                { "114", ListFormat.GridList},
                { "115", ListFormat.XmlFormLibrary},
                { "140", ListFormat.WorkflowHistoryList},
                { "150", ListFormat.GanttTasksList},
                { "1100", ListFormat.IssuesList}
        };

        /// <summary>
        /// Source node kept for GetValue. It is excluded from binary serialization, so it is null
        /// after deserialization and after the parameterless constructor.
        /// </summary>
        [NonSerialized] private XmlNode node;

        private string id = string.Empty;
        private string title = string.Empty;
        private string defaultViewURL = string.Empty;
        private int itemCount;
        private string url = string.Empty;
        private string description = string.Empty;
        private string docTemplateUrl = string.Empty;
        private string webId = string.Empty;
        private string rootFolder = string.Empty;
        /// <summary>
        /// Stays Unknown for instances made with the parameterless constructor, because only the
        /// XmlNode constructor runs IdentifyFormat.
        /// </summary>
        private ListFormat format = ListFormat.Unknown;
        private int baseType = 0;
        private string serverTemplateID = string.Empty;
        private string featureID = string.Empty;
        private bool hidden = false;
        private object tag = null;
        /// <summary>
        /// Starts true and is cleared only by IdentifyFormat's base-type fallback.
        /// ClearlyIdentified also needs a known Format, so a default instance reports false.
        /// </summary>
        private bool clearlyIdentified = true;

        #region properties

        /// <summary>
        /// Gets a value indicating whether this <see cref="ListInformation"/> is hidden.
        /// </summary>
        /// <value><c>true</c> if hidden; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        public bool Hidden
        {
            get { return hidden; }
        }

        [XmlIgnore]
        public bool ClearlyIdentified { get {
                // True only when a format was found through a feature or template ID, not guessed
                // from the base type.
                if (Format != ListFormat.Unknown && clearlyIdentified) return true;
                return false;
            }
        }

        /// <summary>
        /// Gets the XML BaseType.
        /// </summary>
        /// <value>The type of the base.</value>
        [XmlIgnore]
        public int BaseType
        {
            get { return baseType; }
        }

        [XmlIgnore]
        public string FeatureID
        {
            get { return featureID; }
        }

        [XmlIgnore]
        public string ServerTemplateID
        {
            get { return serverTemplateID; }
        }

        /// <summary>
        /// Gets or sets the root folder.
        /// </summary>
        /// <value>The root folder.</value>
        public string RootFolder
        {
            get { return rootFolder; }
            set { rootFolder = value; }
        }


        /// <summary>
        /// Gets the number of items in the list.
        /// </summary>
        /// <value>The item count.</value>
        public int ItemCount
        {
            get { return itemCount; }
        }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>The tag.</value>
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Gets or sets the web identifier.
        /// </summary>
        /// <value>The web id.</value>
        public string WebId
        {
            get { return webId; }
            set { webId = value; }
        }

        /// <summary>
        /// Gets or sets the template URL.
        /// </summary>
        /// <value>The template URL.</value>
        public string DocTemplateUrl
        {
            get { return docTemplateUrl; }
            set { docTemplateUrl = value; }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>The format.</value>
        public ListFormat Format
        {
            get { return format; }
            set { format = value; }
        }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The id.</value>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Gets or sets the default view URL.
        /// </summary>
        /// <value>The default view URL.</value>
        public string DefaulViewURL
        {
            get { return defaultViewURL; }
            set { defaultViewURL = value; }
        }

        /// <summary>
        /// Site folder path of the default view via StripUrl1, with the .aspx page and query
        /// removed and the trailing slash kept.
        /// </summary>
        [XmlIgnore]
        public string DefaulViewURLShort1
        {
            get { return StripUrl1(defaultViewURL); }
        }

        [XmlIgnore]
        public string DefaulViewURLShort2
        {
            get { return StripUrl2(defaultViewURL); }
        }

        #endregion

        #region ctor

        public ListInformation()
        {
        }

        /// <summary>
        /// Every attribute read here must exist, or the indexer yields null and .Value throws.
        /// ItemCount and BaseType must parse as int and Hidden as bool, or the parse exception
        /// reaches the caller.
        /// </summary>
        public ListInformation(XmlNode node)
        {
            this.node = node;

            Title = node.Attributes["Title"].Value;
            Id = node.Attributes["ID"].Value;
            WebId = node.Attributes["WebId"].Value;
            Description = node.Attributes["Description"].Value;
            DocTemplateUrl = node.Attributes["DocTemplateUrl"].Value;
            // The raw DefaultViewUrl is stored here. The dialog's CreateListItem later overwrites
            // it with a value prefixed by scheme and host.
            defaultViewURL = node.Attributes["DefaultViewUrl"].Value;
            itemCount = int.Parse(node.Attributes["ItemCount"].Value);
            rootFolder = node.Attributes["RootFolder"].Value;
            baseType = int.Parse(node.Attributes["BaseType"].Value);
            featureID = node.Attributes["FeatureId"].Value;
            serverTemplateID = node.Attributes["ServerTemplate"].Value;
            hidden = bool.Parse(node.Attributes["Hidden"].Value);

            // Runs last because it needs baseType, featureID and serverTemplateID already set. It
            // may also clear clearlyIdentified.
            format = IdentifyFormat(baseType, featureID, serverTemplateID);
        }

        /// <summary>
        /// An unmatched ID gives Unknown. A null ID makes ContainsKey throw, and the catch turns
        /// that into Unknown too.
        /// </summary>
        public static ListFormat GetFormatByTemplateID(string templateID)
        {
            try
            {
                if (!templateIDs.ContainsKey(templateID)) return ListFormat.Unknown;
                return templateIDs[templateID];
            }
            catch (Exception)
            {
                return ListFormat.Unknown;
            }
        }

        public static ListFormat GetFormatByFeatureID(string guid)
        {
            try
            {
                // A braced value loses its first and last characters, so "{abc}" becomes "abc".
                // Any other text is only upper-cased before the lookup.
                if (guid.Contains("{"))
                {
                    guid = guid.Remove(0, 1);
                    guid = guid.Remove(guid.Length - 1, 1);
                }
                string key = guid.ToUpper();
                if (!featureIDs.ContainsKey(key)) return ListFormat.Unknown;
                return featureIDs[key];
            }
            catch (Exception)
            {
                // Null input, or a string too short to strip such as "{", ends here and yields
                // Unknown.
                return ListFormat.Unknown;
            }
        }

        /// <summary>
        /// Reads any attribute of the source node by name. It works only on instances built by the
        /// XmlNode constructor, and a missing attribute makes .Value throw.
        /// </summary>
        public string GetValue(string key)
        {
            return node.Attributes[key].Value;
        }

        /// <summary>
        /// Example: with an empty featureID, serverTemplateID "999" and baseType 1, both lookups
        /// give Unknown, so clearlyIdentified becomes false and the result is DocumentLibrary. With
        /// baseType 2 the result stays Unknown.
        /// </summary>
        public ListFormat IdentifyFormat(int baseType, string featureID, string serverTemplateID)
        {
            ListFormat result = ListFormat.Unknown;
            if (!string.IsNullOrEmpty(featureID)) result = GetFormatByFeatureID(featureID);
            if (result == ListFormat.Unknown && !string.IsNullOrEmpty(serverTemplateID)) result = GetFormatByTemplateID(serverTemplateID);

            if (result == ListFormat.Unknown)
            {
                // From here any result counts as a guess, so ClearlyIdentified reports false even
                // when a base type matches.
                clearlyIdentified = false;
                switch (baseType)
                {
                    case 0:
                        result = ListFormat.CustomList;
                        break;
                    case 1:
                        result = ListFormat.DocumentLibrary;
                        break;
                    case 3:
                        result = ListFormat.DiscussionsList;
                        break;
                    case 4:
                        result = ListFormat.SurveysList;
                        break;
                    case 5:
                        result = ListFormat.IssuesList;
                        break;
                    default:
                        result = ListFormat.Unknown;
                        break;
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Shows the shortened view URL from StripUrl2, so an instance without a view URL prints as
        /// an empty string.
        /// </summary>
        public override string ToString()
        {
            return DefaulViewURLShort2;
        }

        /// <summary>
        /// Shallow copy: the clone shares the node and Tag references with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        private string StripUrl1(string url)
        {
            // e.g.  http://server/sites/sitename/_layouts/images/DefaultDsp.aspx?List={b3f30a43-e10f-4772-9d25-1ebe8a65211a}
            if (string.IsNullOrEmpty(url)) return url;

            Uri uri = new Uri(url);

            string[] segments = uri.Segments;
            string result = uri.Scheme + "://" + uri.Host;
            foreach (string seg in segments)
            {
                int index = seg.IndexOf(".aspx");
                if (index == -1) result += seg;
            }

            return result;
        }

        private string StripUrl2(string url)
        {
            // e.g.  http://server/sites/abc/Library/Forms/AllItems.aspx
            string result;

            int index = url.IndexOf(@"/Forms/");
            if (index != -1) result = url.Substring(0, index);
            else
            {
                result = StripUrl1(url);
                if (result.EndsWith(@"/")) result = result.Remove(result.Length - 1, 1);   // cut trailing /
            }
            return result;
        }

    }
}
