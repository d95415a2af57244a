/*
 * Learns and applies a stored word model that links the words found near the top of a document's
 * first page to a partner. Learn loads the model for a layout and passes the record's raw words to
 * AnalyseAlgorithm. That method raises counts for the validated partner, trims entries of
 * competing partners, and writes the model back as JSON, grouped by R and by count. The page
 * filter set up in the constructor loads the model for a relation and gathers the first page's
 * words. UsageAlgorithm then chooses a partner, either from a decision tree or from counts of
 * words found under only one partner, and the result comes back as a PartnerNode element whose
 * State attribute tells whether a partner was set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization.Json;

using System.Xml;
using System.Reflection;
using ContSelfAdapt;

namespace Bob
{
    public class ZENRATOR_Partner_Op : IcFldListBase
    {
        DrabeTix.Diagnostics.Tracing.ITrace trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);


        public ZENRATOR_Partner_Op(string instanceName) : base(null, instanceName)
        {
            // Registers ZENRATOR_FunctionsPartnerPageFilter as the page filter in the inherited
            // filterContainer field.
            this.filterContainer = new FilterContainer { PageFilter = this.ZENRATOR_FunctionsPartnerPageFilter };
        }

        public void Learn(string partnerRec, string partnerVal, ZENRATOR_TempReaderExt tempReader, string layout)
        {
            // Learning is skipped when the validated partner is the empty string or no layout is
            // given, so the stored model stays unchanged.
            if (partnerVal != "" && !string.IsNullOrEmpty(layout))
            {
                string model = GetCharModel(layout, null);

                // The cast requires tempReader to be a ZENRATOR_ExportData_CSV_Reader at runtime;
                // any other reader type throws InvalidCastException here.
                var RecInIgnored = ((ZENRATOR_ExportData_CSV_Reader)tempReader).GetRawWords(0, 0, 3000);

                AnalyseAlgorithm(partnerVal, partnerRec, ref model, RecInIgnored);   // nur wenn partner einen Wert hat (!= leerstring)

                SetCharModel(model, layout);
            }
        }
        /// <summary>
        /// Parses the model text into a word list, changes that list in place, and replaces
        /// SubPartnerModel with its serialized form; because the method is virtual, a subclass can
        /// swap in another learning rule.
        /// </summary>
        public virtual void AnalyseAlgorithm(string PartnerFromValidation, string PartnerFromExtraction, ref string SubPartnerModel, List<CompactField> AllFieldsRecIn)
        {
            List<Wrd> WLmodel = Wrd.ParseWordList(SubPartnerModel);

            AnalyseSubModelData(PartnerFromValidation, PartnerFromExtraction, AllFieldsRecIn, WLmodel);

            SubPartnerModel = SerializeWordList(WLmodel);


        }
        protected static void AnalyseSubModelData(string PartnerFromValidation, string PartnerFromExtraction, List<CompactField> AllFieldsRecIn, List<Wrd> ModelInUse)
        {

            // Only fields whose raw value is longer than one character are considered, which
            // matches the length filter used in the page filter.
            List<CompactField> CharacteristicFieldsFiltered = Wrd.DetermineCharacteristics(
                AllFieldsRecIn.Where(f => f.RawValue.Length > 1).ToList()
                );

            // Entries of other partners are trimmed before this record's own words are counted.
            Check4ValueChange(PartnerFromValidation, PartnerFromExtraction, ModelInUse);

            // Keeps the first field for each distinct raw value, so a word that occurs several
            // times in one record is counted only once.
            var CharacteristicFields = new List<CompactField>();
            foreach (CompactField f in CharacteristicFieldsFiltered)
            {
                if (!(CharacteristicFields.Any(l => l.RawValue == f.RawValue)))
                {
                    CharacteristicFields.Add(f);
                }
            }

            bool CountExceeded = false;
            int FieldValueLimit = 10;

            foreach (var fld in CharacteristicFields)
            {
                CountExceeded = false;
                // Only the first matching entry is incremented; for example, an entry at C 10
                // becomes 11, goes past FieldValueLimit, and is then cut back to 8.
                var matches = ModelInUse.Where(w => w.V == fld.RawValue && w.R == PartnerFromValidation);
                if (matches.Any())
                {
                    matches.First().C = matches.First().C + 1;
                    if (matches.First().C > FieldValueLimit)
                    {
                        // The flag is cleared for each word, so only the word that passed the
                        // limit is cut by 3.
                        CountExceeded = true;
                    }
                }
                else
                {
                    ModelInUse.Add(new Wrd { V = fld.RawValue, R = PartnerFromValidation, C = 1 });
                }

                if (CountExceeded)
                {
                    // Punishment 
                    var pun = new List<Wrd>();
                    var su = ModelInUse.Where(w => w.V == fld.RawValue && w.R == PartnerFromValidation);
                    foreach (var w in su)
                    {
                        if (w.C < 3)
                        {
                            pun.Add(w);
                        }
                        else
                        {
                            w.C = w.C - 3;
                        }
                    }
                    foreach (var w in pun)
                    {
                        ModelInUse.Remove(w);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the model holds entries for more than one distinct R; a model with a
        /// single partner is never trimmed here.
        /// </summary>
        private static void Check4ValueChange(string PartnerFromValidation, string PartnerFromExtraction, List<Wrd> WLmodel)
        {
            // nur, wenn das Modell nicht vereinheitlicht ist ...
            if (WLmodel.GroupBy(m => m.R)
                    .Select(g => g.Key).Count() > 1)
            {
                // This case applies when the partner was validated but not extracted and the
                // validated partner has at least one entry with C above 7: each entry of every
                // other partner loses 1, and entries below 2 are removed.
                if ((PartnerFromValidation != "" && PartnerFromExtraction == "")
                    && WLmodel.Where(w => w.R == PartnerFromValidation && w.C > 7).Any())
                {
                    // Entries are collected first and removed afterwards, because removing from
                    // WLmodel while enumerating a query over it would throw.
                    var pun = new List<Wrd>();
                    foreach (var w in WLmodel.Where(w => w.R != PartnerFromValidation))
                    {
                        if (w.C < 2)
                        {
                            pun.Add(w);
                        }
                        else
                        {
                            w.C = w.C - 1;
                        }
                    }
                    foreach (var w in pun)
                    {
                        WLmodel.Remove(w);
                    }

                }
                // This case applies when extraction gave a different partner. Shared words are V
                // values with C above 1 that occur in more than one entry of the two partners. For
                // example, with 3 shared words, the validated partner has 4 entries with C above
                // 2, giving 4−3=1, and the extracted partner has 3, giving 0. Since 3 beats both,
                // the extracted partner's entries for shared words are removed.
                if (PartnerFromValidation != "" && PartnerFromExtraction != "" && PartnerFromValidation != PartnerFromExtraction)
                {
                    var UniqueOfTheRight = WLmodel
                    .Where(w => w.R == PartnerFromValidation || w.R == PartnerFromExtraction)
                    .Where(w => w.C > 1)
                    .GroupBy(w => w.V)
                    .Where(g => g.Count() > 1);

                    var RightExceptUnique = WLmodel.Where(w => w.R == PartnerFromValidation && w.C > 2).Count() - UniqueOfTheRight.Count();
                    var WrongExceptUnique = WLmodel.Where(w => w.R == PartnerFromExtraction && w.C > 2).Count() - UniqueOfTheRight.Count();

                    if (UniqueOfTheRight.Count() > RightExceptUnique && UniqueOfTheRight.Count() > WrongExceptUnique)
                    {
                        var pun = new List<Wrd>();
                        foreach (var w in WLmodel.Where(w => w.R == PartnerFromExtraction))
                        {
                            if (UniqueOfTheRight.Any(g => g.Key == w.V))
                            {
                                pun.Add(w);
                            }
                        }
                        foreach (var w in pun)
                        {
                            WLmodel.Remove(w);
                        }

                    }


                }
            }
        }

        /// <summary>
        /// The reader is created on the stream before writing, but it reads only after Position is
        /// reset to 0, so it sees the whole JSON text.
        /// </summary>
        protected static string SerializeWordList(List<Wrd> WL)
        {
            PartnerExIm WordsDict = BuildWordsDict(WL);

            string WordsJSONabr = "";
            DataContractJsonSerializer jsonFormat = new DataContractJsonSerializer(typeof(PartnerExIm));
            using (MemoryStream Stream = new MemoryStream())
            {
                using (StreamReader Reader = new StreamReader(Stream))
                {
                    jsonFormat.WriteObject(Stream, WordsDict);
                    Stream.Position = 0;

                    WordsJSONabr = Reader.ReadToEnd();
                }
            }

            return WordsJSONabr;

        }




        /// <summary>
        /// Only page 1 is evaluated; later pages return Error with State false. On page 1 the
        /// result is always OK_PartnerFound, and State is true only when UsageAlgorithm returned a
        /// partner.
        /// </summary>
        public FilterResult ZENRATOR_FunctionsPartnerPageFilter(string relation, int OneBasedPageNumber, XmlDocument InDoc, out XmlNode OutNode)
        {


            // Default node with empty content and State false, returned whenever no partner is
            // found.
            System.Xml.Linq.XElement partnerNode = new System.Xml.Linq.XElement("PartnerNode", "");
            partnerNode.Add(new System.Xml.Linq.XAttribute("State", false));


            // Betrachte nur die erste Seite
            if (OneBasedPageNumber > 1)
            {
                OutNode = PrepareOutNode(partnerNode);
                return FilterResult.Error;
            }

            if (!string.IsNullOrEmpty(relation))
            {

                string RawModel = GetCharModel(relation, null);

                var RecIn = new List<CompactField>();

                foreach (XmlNode textNode in InDoc.SelectNodes("/drabetix/result/belravel/ocr/characterdetails/line/geoword"))
                {
                    CompactField cfld = FB_FrameWork.CreateCfldFromLineOrWord(0, textNode);
                    // Words at Y 3000 or beyond, and words of one character or less, are left out.
                    if (cfld.Rect.Y < 3000)
                    {
                        if (cfld.RawValue.Length > 1)
                        {
                            RecIn.Add(cfld);
                        }
                    }
                }

                string Partner = UsageAlgorithm(RawModel, RecIn);
                if (Partner != null)
                {
                    partnerNode = new System.Xml.Linq.XElement("PartnerNode", Partner);
                    partnerNode.Add(new System.Xml.Linq.XAttribute("State", true));

                }


            }

            OutNode = PrepareOutNode(partnerNode);
            return FilterResult.OK_PartnerFound;


        }

        /// <summary>
        /// When the model text starts with "&lt;DT fm=", the Data1 of the true node with the
        /// highest frequency wins, and the first such node wins a tie; with no true nodes the
        /// result is null. Any other text is treated as a word list.
        /// </summary>
        public virtual string UsageAlgorithm(string SubPartnerModel, List<CompactField> AllFieldsRec)
        {

            // Partner is a subset of the fields of the format AllFields
            string Result = null;
            if (SubPartnerModel != null && SubPartnerModel.StartsWith("<DT fm="))
            {
                IEnumerable<System.Xml.Linq.XElement> trueNodes = DecisionTree.GetNodes(DecisionTree.GetTree(SubPartnerModel));

                if (trueNodes.Any())
                {
                    int FMax = trueNodes.Max(n => DecisionTree.GetFreq(n));
                    Result = trueNodes.Where(n => DecisionTree.GetFreq(n) == FMax).Select(n => DecisionTree.GetData1(n)).First();
                }
                return Result;
            }
            else
            {
                // hier wird die alte Variante (Häufigkeitsvergleich) aufgerufen ...
                List<Wrd> WLmodel = Wrd.ParseWordList(SubPartnerModel);
                Result = ExtractFromSubModelData(AllFieldsRec, Result, WLmodel);
                return Result;
            }
        }

        /// <summary>
        /// With exactly one distinct R, that R is returned without looking at the record. Otherwise
        /// only V values held by a single entry with C above 2 are used. Matches with the record's
        /// characteristic fields are counted per R, and the highest count wins; for example, A
        /// matching 3 words beats B matching 2. If nothing matches, the passed-in Result is
        /// returned.
        /// </summary>
        protected static string ExtractFromSubModelData(List<CompactField> AllFieldsRec, string Result, List<Wrd> WLmodel)
        {
            if (WLmodel.Select(w => w.R).Distinct().Count() != 1)
            {
                List<CompactField> CharacteristicFieldsRec = Wrd.DetermineCharacteristics(AllFieldsRec);

                var pureW = new List<Wrd>();

                pureW = WLmodel
                    .GroupBy(w => w.V)
                    .Where(g => g.Count() == 1)
                    .Select(g => g.First())
                    .Where(w => w.C > 2)
                    .ToList();

                var analysis = CharacteristicFieldsRec.Join(
                        pureW,
                        f => f.RawValue,
                        w => w.V,
                        (f, w) => new { f, w })
                        .Where(a => a.w.C > 1)
                        .GroupBy(a => a.w.R, a => a.w)
                        .Select(g => new { R = g.Key, C = g.Count() })
                        .OrderByDescending(n => n.C);


                if (analysis.Any())
                {
                    Result = analysis.First().R;
                }
            }
            else
            {
                Result = WLmodel[0].R;
            }

            return Result;
        }

        /// <summary>
        /// For each R, builds a map from count to the array of V values having that count, walked
        /// in descending order of count, and stores it in Features under that R; Version is set to
        /// 1.
        /// </summary>
        private static PartnerExIm BuildWordsDict(List<Wrd> WL)
        {
            var distinctModels =
                 from w in WL
                     // group by R
                 group w by w.R into g
                 // select group as key/value pair
                 select g;
            var WordsDict = new PartnerExIm { Version = 1 };

            foreach (var content in distinctModels)
            {
                var RealSuppWMap =
                    from w in content
                    group w by w.C into g
                    orderby g.Key descending
                    select new { Freq = g.Key, Values = g.ToArray() };

                var WordMap = from g in RealSuppWMap
                              select new { g.Freq, AllValues = g.Values.Select(a => a.V).ToArray() };

                var DictionaryVV = new Dictionary<int, string[]>();
                foreach (var c in WordMap)
                {
                    DictionaryVV[c.Freq] = c.AllValues;
                }
                WordsDict.Features[content.Key] = DictionaryVV;
            }

            return WordsDict;
        }

        /// <summary>
        /// XElement.ToString emits no XML declaration, so the first child of the loaded document is
        /// the root element itself.
        /// </summary>
        private static XmlNode PrepareOutNode(System.Xml.Linq.XElement Node)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(Node.ToString());
            return doc.FirstChild;
        }
    }
}
