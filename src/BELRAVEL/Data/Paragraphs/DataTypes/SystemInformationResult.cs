using System;
using System.Collections.Generic;

using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Data.Paragraphs.Text;
using System.IO;

namespace BELRAVEL.Data.Paragraphs.DataTypes
{
    /// <summary>
    /// Provides the result of the system interoformation
    /// </summary>
    internal class SystemInformationResult
    {
        /// <summary>
        /// The internal container object for the text boxes
        /// </summary>
        protected List<TextBox> textBoxes = new List<TextBox>();

        /// <summary>
        /// Creates a new instance of the <see cref="SystemInformationResult" /> class.
        /// </summary>
        public SystemInformationResult()
        {
        }

        /// <summary>
        /// Recalculate the result for the specified field
        /// </summary>
        /// <param name="field">The field to recalculate</param>
        /// <param name="page">The page to recalculate</param>
        public void Recalc(IField field, IPage page)
        {
            // Clearing comes before the null check, so a null field leaves an empty result rather
            // than the boxes of the previous call.
            textBoxes.Clear();

            if (field == null)
                return;

            foreach (IDataType datatype in field.DataTypes)
                Add(datatype, page);
        }

        /// <summary>
        /// Recalculate the result for the specified data types
        /// </summary>
        /// <param name="dataTypes">The data types to recalculate</param>
        /// <param name="page">The page to recalculate</param>
        public void Recalc(IPage page, IDataType[] dataTypes)
        {
            textBoxes.Clear();

            if (page == null || dataTypes == null)
                return;

            foreach (IDataType datatype in dataTypes)
                Add(datatype, page);
        }

        /// <summary>
        /// Provides the system informations if any
        /// </summary>
        public List<TextBox> TextBoxes
        {
            get { return textBoxes; }
        }

        /// <summary>
        /// Adds a new system information to the result
        /// </summary>
        /// <param name="datatype">The data type to add</param>
        /// <param name="page">The page to use as information</param>
        protected void Add(IDataType datatype, IPage page)
        {
            // Try to convert the data type to system information data type
            ISystemInfomationDataType sysinfo = datatype as ISystemInfomationDataType;
            // Data types that are not system-information types add no box.
            if (sysinfo == null)
                return;

            // With no page, filename stays empty and every placeholder expands to an empty string.
            // For example, the format "$(FilePath)|$(FileName)" with the file "C:\scan\a.tif"
            // becomes "C:\scan|a.tif".
            string value = sysinfo.Format;
            string filename = string.Empty;
            if (page != null)
                filename = page.FileName;

            // Expand all $(FullFileName) to the full filenamen
            value = Expand("$(FullFileName)", filename, value);
            // Expand all $(FilePath) to the complet file path
            value = Expand("$(FilePath)", filename.Equals(string.Empty) ? string.Empty : Path.GetDirectoryName(filename), value);
            // Expand all $(FileName) to the file name
            value = Expand("$(FileName)", filename.Equals(string.Empty) ? string.Empty : Path.GetFileName(filename), value);

            // The box has a zero rectangle because the value comes from the file name, not from a
            // position on the page.
            textBoxes.Add(new TextBox(value, new System.Drawing.Rectangle(0, 0, 0, 0)));
        }

        /// <summary>
        /// Replaces every occurrence, matching case exactly; text without the placeholder is
        /// returned unchanged.
        /// </summary>
        protected string Expand(string exp, string sub, string text)
        {
            return text.Replace(exp, sub);
        }
    }
}
