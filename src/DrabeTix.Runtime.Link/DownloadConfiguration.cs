/*
 * Holds the settings for one download run: which kinds of data to fetch (vendors, purchase order
 * headers, purchase order items), whether the run is full or delta, whether data is kept, the link
 * configuration to use and a filter of system/company code pairs. It is marked serializable and
 * derives from XmlSerializableBase, and its static Deserialize methods hand back a typed
 * DownloadConfiguration. ToString renders every setting on one line for tracing.
 */
namespace DrabeTix.Runtime.Link {
    using System;
    using sdkBase = DrabeTix.Runtime.Base;

    [Serializable]
    public class DownloadConfiguration : XmlSerializableBase {

        /// <summary>
        /// Starts as a fresh LinkConfiguration, so ToString can read its Label on a new instance
        /// without a null check.
        /// </summary>
        private LinkConfiguration linkConfiguration = new LinkConfiguration();
        /// <summary>
        /// Defaults to an empty array rather than null; ToString prints it as "{}".
        /// </summary>
        private SystemCompanyCode[] systemCompanyCodes = new SystemCompanyCode[0];
        private Boolean isVendorsDownloadEnabled = true;
        private Boolean isPOsDownloadEnabled = true;
        private Boolean isPOItemsDownloadEnabled = true;
        /// <summary>
        /// ToString reports the negation of this flag as Delta, so the default true prints
        /// "Delta=False".
        /// </summary>
        private Boolean isFullDownload = true;
        private Boolean isKeepDataEnabled = false;

        public DownloadConfiguration() {
        }

        public LinkConfiguration LinkConfiguration {
            get { return linkConfiguration; }
            set { linkConfiguration = value; }
        }

        public Boolean IsVendorsDownloadEnabled {
            get { return isVendorsDownloadEnabled; }
            set { isVendorsDownloadEnabled = value; }
        }

        public Boolean IsPOsDownloadEnabled {
            get { return isPOsDownloadEnabled; }
            set { isPOsDownloadEnabled = value; }
        }

        public Boolean IsPOItemsDownloadEnabled {
            get { return isPOItemsDownloadEnabled; }
            set { isPOItemsDownloadEnabled = value; }
        }

        public Boolean IsFullDownload {
            get { return isFullDownload; }
            set { isFullDownload = value; }
        }

        public Boolean IsKeepDataEnabled {
            get { return isKeepDataEnabled; }
            set { isKeepDataEnabled = value; }
        }

        public SystemCompanyCode[] SystemCompanyCodes {
            get { return systemCompanyCodes; }
            set { systemCompanyCodes = value; }
        }

        /// <summary>
        /// The new modifier hides the base class's static Deserialize so callers get a
        /// DownloadConfiguration without a cast; the file and stream overloads and
        /// DeserializeFromString all delegate to the generic base methods.
        /// </summary>
        public static new DownloadConfiguration Deserialize(string filename) {
            return XmlSerializableBase.Deserialize<DownloadConfiguration>(filename);
        }

        public static new DownloadConfiguration Deserialize(System.IO.Stream stream) {
            return XmlSerializableBase.Deserialize<DownloadConfiguration>(stream);
        }

        public static new DownloadConfiguration DeserializeFromString(string s) {
            return XmlSerializableBase.DeserializeFromString<DownloadConfiguration>(s);
        }

        override public string ToString() {
            return ToTraceString(this);
        }

        private static string ToTraceString(DownloadConfiguration config) {
            // LinkConfiguration must be non-null here, because its Label is read directly.
            return typeof(DownloadConfiguration).Name +
                "(Vendors="         + config.IsVendorsDownloadEnabled.ToString() +
                ", POHeaders="      + config.IsPOsDownloadEnabled.ToString() +
                ", POItems="        + config.IsPOItemsDownloadEnabled.ToString() +
                ", Delta="          + (! config.IsFullDownload).ToString() + 
                ", CompanyCodes="   + ToTraceString(config.SystemCompanyCodes) + 
                ", System=<"        + config.LinkConfiguration.Label + ">" +
                ", KeepData="       + config.isKeepDataEnabled.ToString() +
                ")";
        }

        /// <summary>
        /// Returns null for a null array; the caller's string concatenation then leaves
        /// "CompanyCodes=" followed by nothing.
        /// </summary>
        private static string ToTraceString(SystemCompanyCode[] systemCompanyCodes) {
            if (systemCompanyCodes == null) {
                return null;
            }
            string result = "{";
            foreach (SystemCompanyCode scc in systemCompanyCodes) {
                // Every pair gets a trailing comma, so two pairs such as A/1000 and B/2000 give
                // "{<A/1000>,<B/2000>,}".
                result += "<" + scc.SystemName + "/" + scc.CompanyCode + ">,";
            }
            result += "}";
            return result;
        }

    }
}
