/*
 * Holds the cultures used to parse and format values, plus a transform setting. When no culture is
 * set, shared en-US defaults are used.
 */
using DrabeTix.Diagnostics.Tracing;
using System.Globalization;

namespace InvoiceCENTER.Data {
    public class IcNormInfo
    {
        private CultureInfo parseCult;
        private CultureInfo formatCult;

        /// <summary>
        /// Static, so the defaults are shared by every instance.
        /// </summary>
        protected static CultureInfo defaultParseCult = new CultureInfo("en-US");
        protected static CultureInfo defaultFormatCult = new CultureInfo("en-US");

        private string configTransform;


        public IcNormInfo()
        {

        }
        public IcNormInfo(CultureInfo ParseCult)
        {

            parseCult = ParseCult;
        }

        public IcNormInfo(CultureInfo ParseCult, CultureInfo FormatCult)
        {

            parseCult = ParseCult;
            formatCult = FormatCult;
        }

        public string ConfigTransform
        {
            get { return configTransform; }
            set { configTransform = value; }
        }
        /// <summary>
        /// Falls back to the default when no culture was given.
        /// </summary>
        public CultureInfo ParseCulture
        {
            get
            {
                if (parseCult == null) return DefaultParseCulture;
                else return parseCult;
            }
            set { parseCult = value; }

        }
        public CultureInfo FormatCulture
        {
            get
            {
                if (formatCult == null) return DefaultFormatCulture;
                else return formatCult;
            }
            set { formatCult = value; }

        }
        public CultureInfo DefaultParseCulture
        {
            get { return defaultParseCult; }
        }
        public CultureInfo DefaultFormatCulture
        {
            get { return defaultFormatCult; }
        }

        /// <summary>
        /// The copy gets only the resolved parse culture. The format culture and ConfigTransform
        /// are not copied, so the copy formats with the default.
        /// </summary>
        public IcNormInfo Clone()
        {
            return new IcNormInfo(ParseCulture);
        }
    }

}
