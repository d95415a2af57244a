/*
 * Gives page-indexed access to geoword stores through a small cache shared by all lookups on one
 * container. GetNthPage returns a cached store when its page number is present; otherwise it asks
 * the subclass's ReadNthPage and caches any non-null result. One subclass serves stores from an
 * array, and the other converts each data-pool image source on demand.
 */
using System.Collections.Generic;

using DrabeTix.Data.Xml;

namespace ZENRATOR.Table
{
    public abstract class FulltextContainer
    {
        private const int maxCacheSize = 10;

        private Queue<Page> pages;

        private struct Page
        {
            public Page(int pageNo, GeowordStore store)
            {
                PageNo = pageNo;
                Store = store;
            }
            public int PageNo { get; private set; }

            public GeowordStore Store { get; private set; }
        }

        public FulltextContainer()
        {
            pages = new Queue<Page>();
        }

        public GeowordStore GetNthPage(int i)
        {
            foreach (Page page in pages)
            {
                if(page.PageNo == i)
                {
                    return page.Store;
                }
            }

            GeowordStore toReturn = ReadNthPage(i);
            if (toReturn != null)
            {
                // The cache is first-in first-out and hits do not reorder it, so adding an
                // eleventh page drops the earliest read page even if it was just used. Null
                // results are never cached, so missing pages are reread on every call.
                pages.Enqueue(new Page(i, toReturn));
                if (pages.Count > maxCacheSize)
                {
                    pages.Dequeue();
                }
            }
            return toReturn;
        }

        protected abstract GeowordStore ReadNthPage(int i);

        public abstract int Length { get; }
    }

    public class FulltextContainerSimple : FulltextContainer
    {
        private GeowordStore[] geowordStores;
        public FulltextContainerSimple(GeowordStore[] stores)
        {
            geowordStores = stores;
        }
        protected override GeowordStore ReadNthPage(int i)
        {
            // Indexes at or beyond Length give null.
            if (i < Length)
            {
                return geowordStores[i];
            }
            else
            {
                return null;
            }
        }

        public override int Length
        {
            get { return geowordStores.Length; }
        }
    }

    public class FulltextContainerDatapool : FulltextContainer
    {
        private Document datapoolDoc;
        private readonly TableParams parameters;
        public FulltextContainerDatapool(Document datapoolDoc, TableParams parameters)
        {
            this.datapoolDoc = datapoolDoc;
            this.parameters = parameters;
        }
        protected override GeowordStore ReadNthPage(int i)
        {
            // Indexes at or beyond Length give null, and Sources[i] must be an ImageSource or the
            // cast throws.
            if (i < Length)
            {
                ImageSource image = (ImageSource)datapoolDoc.Sources[i];
                return DataTranslator.ToGeowords(image, i, parameters);
            }
            else
            {
                return null;
            }
        }

        public override int Length
        {
            get { return datapoolDoc.Sources.Count; }
        }
    }
}
