/*
 * Keeps process-wide OCR word lists in static collections that all IcList instances share. Each
 * instance holds only a name. setFilter gives that name a filter slot, and Add parses one page of
 * OCR XML and runs every word through every registered filter. Accepted words are stored once in
 * WordList, and their positions go into the slot's index list, which the indexer and GetCount read
 * by name. Filters must be registered before pages are added, and Clear resets everything.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using System.IO;
using System.Xml;
using System.Collections.Specialized;
using InvoiceCENTER.Data;

namespace InvoiceCENTER.Data
{
    public class IcList
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(IcList));

        /// <summary>
        /// A filter gets a copy of the word and returns the possibly changed copy through ocf. The
        /// return value decides whether that copy is stored.
        /// </summary>
        public delegate bool Filter (CompactField cf, out CompactField ocf);

        private string name;

        private DataPool pool;

        private static List<CompactField> WordList = new List<CompactField>();

        private static List<Filter> FilterList = new List<Filter>();

        /// <summary>
        /// Parallel to FilterList: entry i holds the WordList positions accepted by filter i.
        /// </summary>
        private static List<List<int>> IndexesList = new List<List<int>>();

        /// <summary>
        /// Maps a list name to its slot in FilterList and IndexesList.
        /// </summary>
        private static ListDictionary NameToIndex = new ListDictionary();

        private static List<ImageSource> SourceList = new List<ImageSource>(); //hold a list of the sources, so that the page can be identified

        public static void Clear()
        {
            WordList.Clear();
            FilterList.Clear();
            IndexesList.Clear();
            NameToIndex.Clear();
            SourceList.Clear();
        }

        /// <summary>
        /// Fills the list only when it is empty, so the first document's sources stay in place
        /// until Clear.
        /// </summary>
        public static void checkBuildSourceList(Document doc) //Fill the SourceList with the SourceNodes of the given Document, to identify the page for the CompactFields
        {
            if (SourceList.Count == 0)
            {
                foreach (ImageSource source in doc.Sources)
                {
                    SourceList.Add(source);
                }
            }
        }

        /// <summary>
        /// Page is used directly as a position in SourceList, so it must match the order in which
        /// sources were added.
        /// </summary>
        public static ImageSource Source(CompactField cfld)
        {
            return SourceList[cfld.Page];
        }

        public IcList (string name, bool modulStatic)
        {
            this.name = name;
        }

        public IcList(string name, bool modulStatic, DataPool pool)
        {
            this.name = name;
            this.pool = pool;
        }

        /// <summary>
        /// Each call adds a new slot and points the name at it. If a name is registered again, the
        /// earlier slot keeps receiving words but can no longer be reached by that name.
        /// </summary>
        public void setFilter(Filter f)
        {
            FilterList.Add(f);
            IndexesList.Add(new List<int>());
            NameToIndex[name] = FilterList.Count - 1;
        }

        public static void Add(int Page, int TotalPage, string OCRxml, ImageSource image)
        {

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            using (XmlReader xr = XmlReader.Create(new StringReader(OCRxml), settings))
            {
                // The image is appended before parsing, so it sits at the next SourceList
                // position. Callers must pass Page values that follow this order.
                SourceList.Add(image);
                search(Page, TotalPage, xr);
            }
        }
        


        /// <summary>
        /// Resolves the name to its slot, takes the stored WordList position, and returns that
        /// word. The name must have been registered with setFilter.
        /// </summary>
        public CompactField this[int index]
        {
            get { return WordList[IndexesList[(int)NameToIndex[name]][index]]; }
        }

        private static void search(int Page, int TotalPage, XmlReader xr)
        {
            {
                while (xr.Read())
                {
                    if (xr.IsStartElement("geoword"))
                    {
                        xr.ReadStartElement("geoword");
                        CompactField compFld = new CompactField();
                        compFld.Value = xr.ReadElementContentAsString("value", "");
                        compFld.State = DataState.filled;


                        // A box is read as "x y width height" separated by spaces, and a word with
                        // no box gets zeros. Negative values are clamped to 0, so "-5 10 200 30"
                        // gives x = 0.
                        String[] coord = xr.IsStartElement("box") ? xr.ReadElementContentAsString("box", "").Split(' ') : new String[4] { "0", "0", "0", "0" };
                        compFld.x = Math.Max(0, Int32.Parse(coord[0]));
                        compFld.y = Math.Max(0, Int32.Parse(coord[1]));
                        compFld.width = Math.Max(0, Int32.Parse(coord[2]));
                        compFld.height = Math.Max(0, Int32.Parse(coord[3]));
                        // set page-index and total page
                        compFld.Page = (short)Page;
                        compFld.TotalPage = (short)TotalPage;

                        // Every filter receives the same parsed word. A word accepted by two
                        // filters is stored twice, once for each slot.
                        for (int i = 0; i < FilterList.Count; i++)
                        {
                            checkField(ref compFld, i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns whatever the filter wrote into fld, even when the word was rejected and nothing
        /// was stored.
        /// </summary>
        private static CompactField checkField(ref CompactField compFld, int i)
        {
            CompactField fld;
            if (FilterList[i](compFld, out fld))
            {
                WordList.Add(fld);
                IndexesList[i].Add(WordList.Count - 1);
            }
            return fld;
        }


        /// <summary>
        /// Count of the items in list
        /// </summary>
        /// <returns></returns>
        internal int GetCount()
        {
            // An unregistered name counts as empty instead of failing.
            if (NameToIndex[name] == null) return 0;
            return IndexesList[(int)NameToIndex[name]].Count;
        }
        /// <summary>
        /// adds a single field to the List
        /// </summary>
        /// <param name="field"></param>
        internal void AddField(Field field)
        {
            // Applies only this list's own filter, not every registered one.
            CompactField cf = new CompactField(field);
            int i = (int)NameToIndex[name];
            checkField(ref cf, i);
        }
        /// <summary>
        /// adds a single field and its alternatives ot the list
        /// </summary>
        /// <param name="field"></param>
        internal void AddFieldWithAlt(Field field)
        {
            // The main field and each alternative are filtered separately, so any subset of them
            // may be accepted.
            CompactField cf = new CompactField(field);
            int i = (int)NameToIndex[name];
            checkField(ref cf, i);
            foreach (Field altField in field.Alternatives)
            {
                cf = new CompactField(altField);
                checkField(ref cf, i);
            }
        }
    }
}
