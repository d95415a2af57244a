/*
 * Answers paragraph lookups for one page from three sources: text boxes of the system information
 * result, text boxes of the data type result, and the page's recognised lines. Setting Page parses
 * the page's raw text into lines and builds a data type source from them. Setting Field or
 * DataTypes chooses what is recognised, and setting one clears the other. Every setter ends in
 * RecalcDataTypes, so results always follow the latest page and choice.
 */
using System.Drawing;
using System.Collections.Generic;

using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Data.Paragraphs.DataTypes;
using BELRAVEL.Data.Paragraphs.Text;

namespace BELRAVEL.Data.Paragraphs
{
    using Point = System.Drawing.Point;
    using Rectangle = System.Drawing.Rectangle;
    internal class TextFactory : IParagraphFactory
    {
        protected Page page;
        protected IField field;
        protected Lines lines;
        protected DataTypeSource datatypeSource;
        protected DataTypeResult datatypeResult;
        protected SystemInformationResult infoResult = new SystemInformationResult();
        protected IDataType[] dataTypes;

        internal DataTypeResult DataTypeResult => this.datatypeResult;

        internal DataTypeSource DataTypeSource => this.datatypeSource;

        internal SystemInformationResult SystemInformationResult => this.infoResult;

        internal Lines Lines => this.lines;

        /// <summary>
        /// Sources are tried in a fixed order, and within one result the first text box containing
        /// the point, widened by border, wins. Paragraphs made from text boxes carry no Word.
        /// </summary>
        public IParagraph FindParagraph(Point point, int border)
        {
            // ReSharper disable once InvertIf

            if (null != SystemInformationResult)
            {
                foreach (TextBox textbox in SystemInformationResult.TextBoxes)
                {
                    // ReSharper disable once InvertIf

                    if (textbox.ContainsPoint(point, border))
                    {
                        // ReSharper disable once RedundantJumpStatement

                        return new Paragraph(textbox.Text, textbox.Box);
                    }
                }
            }

            // ReSharper disable once InvertIf

            if (null != DataTypeResult)
            {
                foreach (TextBox textbox in DataTypeResult.TextBoxes)
                {
                    // ReSharper disable once InvertIf

                    if (textbox.ContainsPoint(point, border))
                    {
                        // ReSharper disable once RedundantJumpStatement

                        return new Paragraph(textbox.Text, textbox.Box);
                    }
                }
            }

            // Without a page there are no lines, so null lets the composite ask the next factory.
            if (null == lines)
            {
                // ReSharper disable once RedundantJumpStatement

                return null;
            }

            // ReSharper disable once RedundantJumpStatement

            return lines.TextFromPoint(point, border);
        }

        /// <summary>
        /// Only the lines are searched here; text boxes from either result are not considered.
        /// </summary>
        public List<IParagraph> FindParagraphs(Rectangle box, bool exact)
        {
            if (null == lines)
            {
                // ReSharper disable once RedundantJumpStatement

                return null;
            }

            // ReSharper disable once RedundantJumpStatement

            return lines.TextsFromBox(box, exact);
        }

        public Page Page
        {
            get => page;
            set
            {
                page = value;
                // Cleared before reloading, so setting a null page also drops the previous page's
                // lines and source.
                lines = null;
                datatypeSource = null;

                // ReSharper disable once InvertIf

                if (null != page)
                {
                    lines = Lines.FromXml(page.Text.Raw.Data);
                }

                // ReSharper disable once InvertIf

                if (null != lines)
                {
                    datatypeSource = new DataTypeSource(lines);
                }

                // Recalculated against the new page with whichever field or data types are
                // currently chosen.
                RecalcDataTypes();
            }
        }

        public IField Field
        {
            get => field;
            set
            {
                // Setting a null Field leaves both field and dataTypes null, and the recalculation
                // then drops datatypeResult.
                dataTypes = null;
                field = value;
                RecalcDataTypes();
            }
        }

        public IDataType[] DataTypes
        {
            get => dataTypes;
            set
            {
                // DataTypes and Field exclude each other, so the field is cleared before
                // recalculating.
                field = null;
                dataTypes = value;
                RecalcDataTypes();
            }
        }

        protected void RecalcDataTypes()
        {
            // ReSharper disable once InvertIf

            if (null != field)
            {
                infoResult.Recalc(field, page);
            }
            else if (null != DataTypes)
            {
                infoResult.Recalc(page, DataTypes);
            }

            // ReSharper disable once InvertIf

            if ((null == field && null == DataTypes) || null == datatypeSource)
            {
                datatypeResult = null;
            }
            else
            {
                // ReSharper disable once ConvertIfStatementToConditionalTernaryExpression

                if (null != field)
                {
                    datatypeResult = new DataTypeResult(field, page, datatypeSource);
                }
                else
                {
                    datatypeResult = new DataTypeResult(page, datatypeSource, DataTypes);
                }
            }
        }
    }
}
