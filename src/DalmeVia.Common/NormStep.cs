/*
 * Holds one step of a normalization rule: a sequence name, its parameters as both a key="value"
 * string and a parsed dictionary, a status text flag and, for dbTransform steps, the translation
 * table resolved through ref. Two parallel static lists map sequence names to display names in
 * both directions. CheckCultureList validates a space-separated culture list independently of any
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;

namespace DalmeVia.Common
{
    public class NormStep
    {
        /// <summary>
        /// Leaves Sequence and ParameterList null; RefreshParameterByParamerList needs
        /// ParameterList to be set.
        /// </summary>
        public NormStep() { }

        public NormStep(string sequence)
        {
            this.Statustext = false;
            this.Sequence = sequence;
        }

        /// <summary>
        /// Parses the string with GetParamList, so Parameter and ParameterList agree.
        /// </summary>
        public NormStep(string sequence, string parameter) : this(sequence)
        {
            this.Parameter = parameter;
            this.ParameterList = this.GetParamList(parameter);
        }

        /// <summary>
        /// Keeps the passed dictionary itself, not a copy, and builds Parameter from it. For
        /// example, {ref: Cur} gives ref="Cur"; entries are separated by spaces and the trailing
        /// space is trimmed.
        /// </summary>
        public NormStep(string sequence, Dictionary<string, string> parameterList) : this(sequence)
        {
            this.ParameterList = parameterList;
            this.Parameter = string.Empty;
            string quote = "\"";
            foreach (var item in parameterList)
            {
                this.Parameter += item.Key + "=" + quote + item.Value + quote + " ";
            }
            this.Parameter = this.Parameter.Trim();
        }

        /// <summary>
        /// Only drops the table reference; the document itself is not changed.
        /// </summary>
        public void Dispose()
        {
            this.TranslationTable = null;
        }

        /// <summary>
        /// XML sequence name such as dbTransform; it selects the display name and decides whether
        /// SetTranslationTable applies.
        /// </summary>
        public string Sequence { get; set; }
        /// <summary>
        /// Einzelliste von Bezeichner : Wert-Paaren aller dem Step zugeordneten Parameter
        /// </summary>
        public Dictionary<string, string> ParameterList { get; private set; }

        /// <summary>
        /// Contains the referenced Translationtable for a normalization of type dbTransform
        /// </summary>
        public XmlDocument TranslationTable { get; set; }

        public void SetTranslationTable(Dictionary<string, XmlDocument> availableTables)
        {
            // Resolves only once, and only for dbTransform steps, which must have a ref parameter.
            // The exact name is tried first, then its lowercase form, which matches the keys Init
            // stores; no match leaves TranslationTable null.
            if (this.Sequence == "dbTransform" && this.TranslationTable == null && availableTables != null)
            {
                string tableName = this.ParameterList["ref"];
                if (availableTables.ContainsKey(tableName))
                {
                    this.TranslationTable = availableTables[tableName];
                }
                else
                {
                    tableName = tableName.ToLower();

                    if (availableTables.ContainsKey(tableName))
                    {
                        this.TranslationTable = availableTables[tableName];
                    }
                }
            }
        }

        /// <summary>
        /// Zeigt an, ob beim Durchlauf einer Prüfung ein Statustext entsteht/verwendet wird
        /// </summary>
        public bool Statustext { get; set; }
        
        /// <summary>
        /// Gibt den Anzeigenamen der Parameterfunktion des Schrittes wieder
        /// (ID.FIELD#Ausgangsrechnungsnummer â ID.FIELD.TYPE)
        /// </summary>
        public string Display { get { return GetDisplBySeql(this.Sequence); } }

        /// <summary>
        /// Gibt den Anzeigenamen der Parameterfunktion des Schrittes wieder
        /// Ersetzt GetDisplay("Norm","Raw") = GetDisplBySeql("Norm")
        /// </summary>
        /// <param name="sequence">Xml sequence name</param>
        /// <returns>Anzeigename</returns>
        public string GetDisplBySeql(string sequence)
        {
            // displ and seql are parallel lists, so a sequence name's position gives its display
            // name: dbTransform maps to Translate words. An unknown name gives an empty string.
            string res = "";
            if (seql.Contains(sequence)) res = displ[seql.IndexOf(sequence)];
            return res;
        }

        /// <summary>
        /// Gibt die XML Parameter Funktion des Schrittes wieder (z.B. Or, TransChars..)
        /// Ersetzt GetParameterFunction("Or") = GetSeqlByDispl("Or")
        /// </summary>
        /// <param name="display">Anzeigename</param>
        /// <returns>Sequenzname</returns>
        public static string GetSeqlByDispl(string display)
        {
            // Reverse of GetDisplBySeql: Translate words gives dbTransform, and an unknown display
            // name gives an empty string.
            string res = "";
            if (displ.Contains(display)) res = seql[displ.IndexOf(display)];
            return res;
        }

        public static string CheckCultureList(string cl)
        {
            // Returns empty when every space-separated entry has the form xx-XX and CultureInfo
            // gives it an LCID above 0; otherwise it returns the first failing entry. So de-DE
            // en-US returns empty, and de-DE english returns english. If the CultureInfo
            // constructor throws, the exception is swallowed and the entry already stored in ret
            // is returned. A null list makes Split throw, which is also caught.
            string ret = "";
            try
            {
                string[] cuList = cl.Split(' ');
                Regex regex = new Regex(@"^[a-z]{2}-[A-Z]{2}$");

                foreach (string culture in cuList)
                {
                    if (regex.IsMatch(culture))
                    {
                        ret = culture;
                        if (new CultureInfo(culture).LCID <= 0)
                        {
                            break;
                        }
                        ret = "";
                    }
                    else
                    {
                        ret = culture;
                        break;
                    }
                }
            }
            catch (Exception){}
            return ret;
        }

        public void RefreshParameterByParamerList()
        {
            // Rebuilds Parameter in the same format as the dictionary constructor after the
            // dictionary has been edited. It needs at least one entry; with none, Substring gets a
            // length of -1 and throws.
            this.Parameter = "";
            foreach (var item in this.ParameterList)
            {
                this.Parameter += item.Key + "=\"" + item.Value + "\" ";
            }
            this.Parameter = this.Parameter.Substring(0, this.Parameter.Length - 1);
        }

        private Dictionary<string, string> GetParamList(string parameter)
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();
            // A key either starts the string or follows a space, and is followed by ="; later keys
            // may contain hyphens. Each value runs to one character before the next key's leading
            // space, which drops the closing quote.
            Regex regex = new Regex(@"(^[a-zA-Z]+=\"")|( [a-zA-Z-]+=\"")");
            MatchCollection res = regex.Matches(parameter);
            for (int i = 0; i < res.Count; i++)
            {
                // For ref="Cur" mode="x" the matches sit at 0 (length 5) and 9 (length 7). Key ref
                // takes the value from 5 up to 8, which is Cur; key mode takes the value from 16
                // up to the last character, which is x. A repeated key makes Add throw.
                string paramKey = parameter.Substring(res[i].Index, res[i].Length - 2).Trim();
                int value_end = parameter.Length - 1;
                if (i + 1 < res.Count)
                {
                    value_end = res[i + 1].Index - 1;
                }
                int value_start = res[i].Index + res[i].Length;
                string paramValue = parameter.Substring(value_start, value_end - value_start);
                ret.Add(paramKey, paramValue);
            }
            return ret;
        }

        public override string ToString()
        {
            return Display;
        }

        public string Parameter { get; set; } = "";

        /// <summary>
        /// Entries are matched to seql by position, so both lists must keep the same order and
        /// length.
        /// </summary>
        private static List<string> displ = new List<string>("Remove special characters,Mathematical equation,Translate characters,Translate words,Regular expression,Check type,Check type and formatting,Continue on error,Comment,Check against download data,Set field state,Text on state ok,Text on state error,Text on state error if empty,Text on state error if limit reached,Checksum,Check sum of table column".Split(','));
        private static List<string> seql = new List<string>("DelCChar,Function,TransChars,dbTransform,Regex,Norm,NormFormat,Or,#comment,dbContains,Set,StateOkText,StateErrorText,StateEmptyText,StateErrorLimitText,Checksum,CheckColumnSum".Split(','));
    }
}
