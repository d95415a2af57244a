// Stand-in for the US cheque MICR engine (the reader of the magnetic-ink code line printed at the
// foot of a cheque, a native engine that no registry serves), compiled into DalmeVia.Common beside
// the other Bob engines, whose runtime document it reads. The remittance-advice application has it
// read page 1's code line to derive the layout. No MICR font is read here: the used pages are
// recognised by the full-text server as the full-text engine does it, and the code line is the last
// line of the page's full text made of digits, spaces and the code line's symbols as the
// recognition writes them (':' transit, '<' on-us, '=' dash, ';' amount), one symbol at least.
// The result is that line on its page, or an empty value where no page holds one.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using ContSelfAdapt;
using DrabeTix.Data.Xml;
using ProjectBaseIEE;

namespace Bob
{
    public class UsChecksMICREngine : IDisposable
    {
        private static readonly Regex CodeLine = new Regex(@"^(?=.*[:<=;])[\d\s:<=;]+$");

        private readonly string name;
        private readonly BobDSEServer server;

        public UsChecksMICREngine(string name)
        {
            this.name = name;
            this.server = new BobDSEServer(null);
        }

        /// <summary>
        /// The code line of the first used page that holds one; the stand-in stops there, so
        /// firstOnly changes nothing.
        /// </summary>
        public BobResult Work(BobRuntimeDocument runtimeDoc, UsedPages usedPages, bool firstOnly)
        {
            foreach (int pageNo in runtimeDoc.GetUsedPageNumbers(usedPages))
            {
                ImageSource source = runtimeDoc.PoolDoc.Sources[pageNo] as ImageSource;
                if (source == null || string.IsNullOrEmpty(source.Url))
                {
                    continue;
                }

                string resultFile = Path.ChangeExtension(source.Url, "." + name + ".xml");
                server.RecognizeLocal(source.Url, pageNo, resultFile, runtimeDoc.DseCacheDir);
                Page page = new Page(pageNo);
                page.SetDseFulltext(resultFile);

                CompactField found = null;
                foreach (XmlNode line in page.DseFulltext.SelectNodes("/drabetix/result/belravel/ocr/line"))
                {
                    CompactField field = FB_FrameWork.CreateCfldFromLineOrWord(pageNo, line);
                    if (CodeLine.IsMatch(field.RawValue))
                    {
                        found = field;
                    }
                }

                if (found != null)
                {
                    return new BobStringResult(name, found.RawValue, pageNo, found.Rect);
                }
            }

            return new BobStringResult(name);
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }
}
