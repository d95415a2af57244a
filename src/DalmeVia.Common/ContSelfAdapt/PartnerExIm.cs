/*
 * Reads a stored sub-partner model into a flat list of word entries, accepting either a versioned
 * JSON form or a DataContract XML form. It also derives voter values from recognized fields.
 * ParseWordList picks the reader by the text's opening characters. Both readers flatten a keyed
 * structure into one entry per value and fall back to an empty list, with the error traced, when
 * the text cannot be read. DetermineCharacteristics uses IcFldListBase.GenerateMask to build
 * values that combine a field with its position or with the classes of its neighbouring
 * characters.
 */
using DrabeTix.Diagnostics.Tracing;
using ProjectBaseIEE;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ContSelfAdapt
{
    /// <summary>
    /// Import/Export format for Profiles and Subpartner(s);
    /// </summary>
    [DataContract]
    public class PartnerExIm
    {
        [DataMember(Name = VersionJsonName)]
        /// <summary>
        /// Versionsnumber. Starts at 1. If some breaking change occurs, number will increased by 1
        /// </summary>
        public int Version;

        /// <summary>
        /// Short JSON member name for the version; ParseWordList checks for it in its "{\"AAA\":1"
        /// prefix test.
        /// </summary>
        public const string VersionJsonName = "AAA";


        /// <summary>
        /// When parsed, the outer key becomes R and the inner key becomes C of each entry, with one
        /// entry per string in the array.
        /// </summary>
        [DataMember]

        /// <summary>
        /// matrix of linetype and column value sets
        /// </summary>
        public Dictionary<string, Dictionary<int, string[]>> Features = new Dictionary<string, Dictionary<int, string[]>>();
    }
    /// <summary>
    /// Element type of the XML form; ParseXML copies its V and C into a Wrd.
    /// </summary>
    public class Wrd2
    {
        public string V;
        public int C;
    }
    public class Wrd
    {

        public string V;
        public string R;
        public int C;

        /// <summary>
        /// Null, empty, or text that starts any other way, including with leading whitespace, gives
        /// an empty list.
        /// </summary>
        public static List<Wrd> ParseWordList(string SubPartnerModel)
        {
            List<Wrd> cols = new List<Wrd>();
            if (SubPartnerModel != null && SubPartnerModel != "")
            {
                if (SubPartnerModel.StartsWith("{\"AAA\":1"))
                {
                    cols = ParseJSON(SubPartnerModel);
                }
                else if (SubPartnerModel.StartsWith("<ArrayOfKeyValueOfstringArrayOfWrd2xDyryHVO"))
                {
                    cols = ParseXML(SubPartnerModel);
                }
            }
            return cols;
        }
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(Wrd));

        /// <summary>
        /// JSON format. Returns an empty list if the model cannot be read.
        /// </summary>
        /// <param name="SubPartnerModel"></param>
        /// <returns></returns>
        private static List<Wrd> ParseJSON(string SubPartnerModel)
        {
            List<Wrd> cols;
            using (var ms2 = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(SubPartnerModel.ToCharArray())))
            {
                var serialJson = new DataContractJsonSerializer(typeof(PartnerExIm));
                PartnerExIm pf2 = null;
                try
                {
                    pf2 = (PartnerExIm)serialJson.ReadObject(ms2);
                }
                catch (Exception e)
                {
                    // If reading fails, fall back to an empty model so the caller gets an empty
                    // list.
                    pf2 = new PartnerExIm { Version = 1 };
                    trace.WriteFinest(e);
                }
                // Flattens two levels: Features {"H": {2: ["x","y"]}} yields the entries (R "H", C
                // 2, V "x") and (R "H", C 2, V "y").
                cols = pf2.Features.SelectMany(d1 => d1.Value, (d1, d2) => new { d1, d2 }).SelectMany(a => a.d2.Value, (a, l) => new Wrd { R = a.d1.Key, C = a.d2.Key, V = l }).ToList();
            }

            return cols;
        }

        /// <summary>
        /// XML format written by the DataContractSerializer
        /// </summary>
        /// <param name="SubPartnerModel"></param>
        /// <returns></returns>
        private static List<Wrd> ParseXML(string SubPartnerModel)
        {
            List<Wrd> cols;
            XmlDictionaryReader reader;
            using (var ms2 = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(SubPartnerModel.ToCharArray())))
            {
                reader = XmlDictionaryReader.CreateTextReader(ms2, Encoding.UTF8, new XmlDictionaryReaderQuotas(), null);
                // The XML root is a serialized Dictionary<string, List<Wrd2>>, whose element name
                // ParseWordList matches.
                var ser = new DataContractSerializer(typeof(Dictionary<string, List<Wrd2>>));
                Dictionary<string, List<Wrd2>> pf = null;
                try
                {
                    pf = (Dictionary<string, List<Wrd2>>)ser.ReadObject(reader);
                }
                catch (Exception e)
                {
                    pf = new Dictionary<string, List<Wrd2>>();
                    trace.WriteFinest(e);
                }
                // Each Wrd2 under a key becomes one entry, with that key as R.
                cols = pf.SelectMany(d => d.Value, (d, w) => new Wrd {R=d.Key, C = w.C, V = w.V }).ToList();
            }

            return cols;
        }

        /// <summary>
        /// For example, R "H", C 2 and V "x" give "H: \t\t2 \tx".
        /// </summary>
        public override string ToString() { return R + ": \t\t" + C.ToString() + " \t" + V; }

        /// <summary>
        /// Generiert Voters aus den Charakteristika des beschalteten IcFields:
        /// 1. Wert mit angehängter Position (X/Y in Hundertsteln)
        /// 2. Wert mit angehängter Maske der Nachbarzeichen, wenn diese Buchstaben oder Ziffern sind
        /// 3. die Originalwerte
        /// </summary>
        /// <returns></returns>
        public static List<CompactField> DetermineCharacteristics(List<CompactField> AllFieldsRec)
        {
            // Position voters come first: X and Y are divided by 100 and padded to three digits,
            // so "abc" at X 1200, Y 500 becomes "abc###012005".
            var res = AllFieldsRec.Select(f => new CompactField { RawValue = f.RawValue + "###" + (f.Rect.X / 100).ToString("000") + (f.Rect.Y / 100).ToString("000") }).ToList();
            // Only inner fields have both neighbours, so fewer than three fields produce no
            // neighbour voters. The neighbours' RawValues must be non-empty, since their first or
            // last char is read.
            for (int i = 1; i < AllFieldsRec.Count() - 1; i++)
            {
                char lastCharOfPreVal = AllFieldsRec[i - 1].RawValue.ToCharArray().Last();
                char firstCharOfNextVal = AllFieldsRec[i + 1].RawValue[0];
                var msk = IcFldListBase.GenerateMask(lastCharOfPreVal.ToString()) + IcFldListBase.GenerateMask(firstCharOfNextVal.ToString());
                // For example, a previous value ending in "7" and a next value starting with "3"
                // give the mask "11", so the field "X" adds "X___11".
                if (msk.All(c => c == 'A' || c == '1'))
                {
                    res.Add(new CompactField { RawValue = AllFieldsRec[i].RawValue + "___" + msk });
                }
            }
            // The original fields follow, so the list holds position voters, then neighbour
            // voters, then the inputs themselves.
            res.AddRange(AllFieldsRec);
            return res;
        }
    }
}
