/*
 * Reads a temp pool whose character part goes to the CSV reader base and whose binary part
 * deserializes into a list of gzip-compressed pages. Pages are inflated to UTF-8 on demand, parsed
 * as XML and searched for geoword nodes, which become CompactFields tagged with their page. Page
 * data and both caches are static, so each new reader built from a pool replaces them for all
 * instances. Caching applies only to documents with fewer than maxCacheSize pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;

namespace ContSelfAdapt
{
    using System.Drawing;

    using DrabeTix.Diagnostics.Tracing;

    public class ZENRATOR_TempReaderExt : ZENRATOR_ExportData_CSV_Reader
    {
        private static string CSVdata;

        private static List<byte[]> D_pageData = new List<byte[]>();

        private static string[] PageCache;

        private static XmlDocument[] xmlCache;

        /// <summary>
        /// With 9 pages every page is cached; with 10 or more nothing is, and each call inflates
        /// and parses again.
        /// </summary>
        private int maxCacheSize = 10;

        public string ExportDataCSV
        {
            get
            {
                return CSVdata;
            }
        }

        public ZENRATOR_TempReaderExt()
        {
        }

        public ZENRATOR_TempReaderExt(FB_TempPool TmpDataExt)
            : base(TmpDataExt.PoolChar)
        {
            CSVdata = TmpDataExt.PoolChar;
            // Without binary page data, D_pageData becomes null while both caches keep whatever an
            // earlier reader left.
            if (TmpDataExt.PoolBin != null && TmpDataExt.PoolBin.Length > 0)
            {
                BinaryFormatter bf = new BinaryFormatter();
                // The binder admits only byte arrays and lists of them, so any other serialized
                // type stops deserialization with an exception.
                bf.Binder = new PageDataBinder();
                using (MemoryStream auxMs = new MemoryStream(TmpDataExt.PoolBin.ToArray()))
                {
                    D_pageData = (List<byte[]>)bf.Deserialize(auxMs);
                    PageCache = new string[D_pageData.Count];
                    xmlCache = new XmlDocument[D_pageData.Count];
                }
            }
            else
            {
                D_pageData = null;
            }
        }

        public int GetD_PageDataCount()
        {
            return D_pageData.Count;
        }

        /// <summary>
        /// Page numbers at or past the count return an empty string. Otherwise the page's gzip
        /// bytes are inflated and decoded as UTF-8, and the text is kept in PageCache only under
        /// the size rule.
        /// </summary>
        public string GetD_PageData(int zeroBasedPageN)
        {
            if (zeroBasedPageN < D_pageData.Count)
            {
                if (PageCache[zeroBasedPageN] == null)
                {
                    using (MemoryStream streamToInflate = new MemoryStream(D_pageData[zeroBasedPageN]))
                    {
                        using (MemoryStream returnStream = new MemoryStream())
                        {
                            using (GZipStream zstream = new GZipStream(streamToInflate, CompressionMode.Decompress))
                            {
                                zstream.CopyTo(returnStream);
                            }
                            StringBuilder ret = new StringBuilder(Encoding.UTF8.GetString(returnStream.ToArray()));
                            if (D_pageData.Count < maxCacheSize)
                            {
                                PageCache[zeroBasedPageN] = ret.ToString();
                            }
                            else
                            {
                                return ret.ToString();
                            }
                        }
                    }
                }
                return PageCache[zeroBasedPageN];
            }
            return "";
        }

        public XmlDocument GetPageDataXml(int page)
        {
            if (xmlCache[page] == null)
            {
                XmlDocument ret = new XmlDocument();
                // A page without an OCR file has an empty entry and reads as a page without words.
                string pageData = this.GetD_PageData(page);
                if (pageData.Length > 0)
                {
                    ret.LoadXml(pageData);
                }
                // This is the same rule as the text cache: a parsed document is stored only for
                // small documents, otherwise a fresh one is returned on every call.
                if (D_pageData.Count < maxCacheSize)
                {
                    xmlCache[page] = ret;
                }
                else
                {
                    return ret;
                }
            }
            return xmlCache[page];
        }

        /// <summary>
        /// Concatenates the geowords of all pages in page order.
        /// </summary>
        public CompactField[] GetGeowords()
        {
            List<CompactField> ret = new List<CompactField>();
            for (int page = 0; page < this.GetD_PageDataCount(); page++)
            {
                ret.AddRange(this.GetGeowordsOfPage(page));
            }
            return ret.ToArray();
        }

        public CompactField[] GetGeowordsOfPage(int page)
        {
            // Only geoword elements under this absolute path are read, so a page without them, or
            // an empty page, yields an empty array.
            XmlNodeList gwList = this.GetPageDataXml(page).SelectNodes("//drabetix/result/belravel/ocr/characterdetails/line/geoword");
            List<CompactField> ret = new List<CompactField>(gwList.Count);
            foreach (XmlNode gw in gwList)
            {
                try
                {
                    // A box without exactly four parts makes ReadZone throw
                    // ArgumentOutOfRangeException, and that geoword is skipped. No other exception
                    // is caught here.
                    Rectangle zone = ReadZone(gw.SelectSingleNode("box").InnerText);
                    XmlNode value = gw.SelectSingleNode("value");
                    ret.Add(new CompactField(null, value.InnerText, zone, (short)page));
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }
            return ret.ToArray();
        }

        public XmlNode GetCharacterdetailsOfPage(int page)
        {
            XmlNode unv = this.GetPageDataXml(page).SelectSingleNode("//drabetix/result/belravel/ocr/characterdetails");
            return unv;
        }

        /// <summary>
        /// Splits on single spaces into X, Y, Width and Height, so "10 20 300 40" gives a 300 by 40
        /// box at (10,20). A doubled space adds an empty part, and the count check then throws.
        /// </summary>
        private static Rectangle ReadZone(string str)
        {
            string[] items = str.Split(' ');
            if (items.Length != 4)
            {
                throw new ArgumentOutOfRangeException();
            }
            return new Rectangle(int.Parse(items[0]), int.Parse(items[1]), int.Parse(items[2]), int.Parse(items[3]));
        }

        /// <summary>
        /// Resolves each serialized type name and accepts only List&lt;byte[]&gt;, byte[] and
        /// byte[][], rejecting every other type with SerializationException.
        /// </summary>
        private sealed class PageDataBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == typeof(List<byte[]>) || type == typeof(byte[]) || type == typeof(byte[][]))
                {
                    return type;
                }
                throw new SerializationException("Unexpected type in page data: " + typeName);
            }
        }
    }
}
