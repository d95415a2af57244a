using System.Runtime.Serialization;

namespace Bob
{
    /// <summary>
    /// The thresholds a layout learns for telling a back page (terms and conditions) from a page
    /// with content: pages with more characters, or with enough characters and letters, are skipped.
    /// Stored as the layout's "BackPage" parameter in JSON.
    /// </summary>
    [DataContract]
    public class BackPageModel
    {
        [DataMember]
        public int MinSkipPageChars1 { get; set; }

        [DataMember]
        public int MinSkipPageChars2 { get; set; }

        [DataMember]
        public int MinAlphaCharsPercent { get; set; }
    }
}
