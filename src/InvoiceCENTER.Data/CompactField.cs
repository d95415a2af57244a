/*
 * Holds one OCR word or field candidate as a plain value: its text, its pixel box, its page
 * position and its data state. It converts to and from the XML-backed Field type, and lists store
 * it by value.
 */
using System.Drawing;
using DrabeTix.Data.Xml;

namespace InvoiceCENTER.Data
{
    public struct CompactField
    {
        public string Value;
        public int x;
        public int y;
        public int width;
        public int height;
        public short Page;
        public short TotalPage;
        public DataState State;

        /// <summary>
        /// Page and TotalPage start at zero because a Field carries no page information. A
        /// candidate built here is therefore attributed to the first registered source.
        /// </summary>
        public CompactField(Field field)
        {
            Value = field.Value;
            x = field.Zone.X;
            y = field.Zone.Y;
            width = field.Zone.Width;
            height = field.Zone.Height;
            Page = 0;
            TotalPage = 0;
            State = field.State;
        }

        /// <summary>
        /// The new field always gets state filled, whatever State holds. Page and TotalPage are not
        /// carried over.
        /// </summary>
        public Field CreateField(DataPool pool, string name)
        {
            return new Field(pool, name, Value, new Rectangle(x, y, width, height), DataState.filled);
        }

        public Rectangle Rect
        {
            get { return new Rectangle(x, y, width, height); }
        }
    }
}
