using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace DrabeTix.Data.Xml.Norm
{
    /// <summary>
    /// Reads the value as the data type (a field type of DrabeTix.Data.Xml that gives its norm
    /// format) in the first of ParseCultures (comma separated) that can read it, and writes it
    /// with Format in OutCulture; the format's defaults stand for empty settings. Without a data
    /// type the value stays as it is.
    /// </summary>
    [NormActionDescriptor("DrabeTix.Data.Xml.Norm.Design.NormFormatDescriptor,DrabeTix.Data.Xml.Norm.Design")]
    public class FormatAction : NormAction
    {
        private string parseCultures = "";
        private string format = "";
        private string outCulture = "";
        private Type dataType;

        public FormatAction()
        {
        }

        public FormatAction(NormalizationBase norm, string name)
            : base(norm, name)
        {
        }

        [XmlAttribute]
        public string ParseCultures { get { return parseCultures; } set { if (parseCultures != value) { parseCultures = value; OnPropertyChanged("ParseCultures"); } } }

        [XmlAttribute]
        public string Format { get { return format; } set { if (format != value) { format = value; OnPropertyChanged("Format"); } } }

        [XmlAttribute]
        public string OutCulture { get { return outCulture; } set { if (outCulture != value) { outCulture = value; OnPropertyChanged("OutCulture"); } } }

        [XmlIgnore]
        public Type DataType { get { return dataType; } set { if (dataType != value) { dataType = value; OnPropertyChanged("DataType"); } } }

        /// <summary>
        /// The data type as "type,assembly" in XML.
        /// </summary>
        [XmlAttribute("DataType")]
        public string DataTypeName
        {
            get { return dataType == null ? null : dataType.FullName + "," + dataType.Assembly.GetName().Name; }
            set { DataType = string.IsNullOrEmpty(value) ? null : Type.GetType(value, true); }
        }

        public override NormResult Normalize(string value)
        {
            if (dataType == null)
                return new NormResult(value);
            // The field types hand out a shared norm format that needs no field to exist.
            INormFormat normFormat = ((INormFormatProvider)FormatterServices.GetUninitializedObject(dataType)).GetNormFormat;
            string prepared = normFormat.PrepareNormString(value);
            CultureInfo output = outCulture.Length == 0 ? normFormat.GetDefaultCulture() : new CultureInfo(outCulture);
            string outFormat = format.Length == 0 ? normFormat.GetDefaultFormatString() : format;
            string[] cultures = parseCultures.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string culture in cultures.Length == 0 ? new string[] { normFormat.GetDefaultCulture().Name } : cultures)
            {
                object parsed;
                try
                {
                    parsed = normFormat.Parse(prepared, new CultureInfo(culture.Trim()));
                }
                catch (FormatException)
                {
                    continue;
                }
                return new NormResult(normFormat.Format(parsed, outFormat, output));
            }
            return CheckErrorMessage(new NormResult(value, ErrorMessage));
        }

        public override object Clone()
        {
            FormatAction clone = (FormatAction)base.Clone();
            clone.parseCultures = parseCultures;
            clone.format = format;
            clone.outCulture = outCulture;
            clone.dataType = dataType;
            return clone;
        }
    }
}
