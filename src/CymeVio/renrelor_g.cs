/*
 * Pulls key/value pairs out of the lines of a NormReader, and declares the INormOps contract for
 * string normalization and table lookups. TableIterator gets its regex patterns at construction
 * and its reader through setReader, which must happen before next is called. next then reads line
 * by line, skips any line whose key pattern yields nothing, and returns a two-element array of key
 * and value, or null once the reader runs out.
 */
using System;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Resources;
using System.Xml;
using System.Xml.Schema;

namespace CymeVio
{
    public class TableIterator
    {
        /// <summary>
        /// Source of lines, which must be set through setReader before next is called.
        /// </summary>
        protected NormReader reader;
        /// <summary>
        /// Last line read by next; it is kept after the call returns.
        /// </summary>
        protected string line;

        /// <summary>
        /// If a pattern or its replacement is null or empty, the matching cut method returns an
        /// empty string.
        /// </summary>
        protected string keyPat;
        protected string keyRep;
        protected string valPat;
        protected string valRep;

        protected System.Text.RegularExpressions.Regex keyEx;
        protected System.Text.RegularExpressions.Regex valEx;

        /// <summary>
        /// Leaves keyPat null, so every line yields an empty key and next skips lines until it
        /// returns null.
        /// </summary>
        public TableIterator()
        {
             
        }

        public TableIterator(string keyPat,string keyRep)
        {
            this.keyPat = keyPat;
            this.keyRep = keyRep;
            keyEx = new System.Text.RegularExpressions.Regex(keyPat,System.Text.RegularExpressions.RegexOptions.Compiled);
        }
        /// <summary>
        /// valPat may be null; valEx is then never built and every value comes back empty.
        /// </summary>
        public TableIterator(string keyPat,string keyRep,string valPat,string valRep)
        {
            this.keyPat = keyPat;
            this.keyRep = keyRep;
            keyEx = new System.Text.RegularExpressions.Regex(keyPat,System.Text.RegularExpressions.RegexOptions.Compiled);
            this.valPat = valPat;
            this.valRep = valRep;
            if(valPat!=null)
                valEx = new System.Text.RegularExpressions.Regex(valPat,System.Text.RegularExpressions.RegexOptions.Compiled);
        }
        // Note following code: Replace on empty handling
        private string cutKeyPattern(string fromString)
        {
            // Replace swaps only the matched text, so a key pattern should cover the whole line;
            // for example, pattern ^(\w+)=.*$ with replacement $1 turns "abc=12" into "abc". A
            // line that doesn't match gives an empty string.
            if (keyPat != null && keyPat != "" && keyRep != null && keyRep != "")
            {
                if (keyEx.IsMatch(fromString))
                    return keyEx.Replace(fromString,keyRep);
            }
            return ""; // Sic, early null handling
        }
        private string cutValPattern(string fromString)
        {
            // Same rules as the key cut: with pattern ^\w+=(.*)$ and replacement $1, "abc=12"
            // yields "12", and a value that doesn't match comes back empty, not null.
            if (valPat != null && valPat != "" && valRep != null && valRep != "")
            {
                if (valEx.IsMatch(fromString))
                    return valEx.Replace(fromString,valRep);
            }
            return ""; // Sic, early null handling
        }

        protected string[] getKeyValueFromLine(string line)
        {
            // Only spaces are trimmed, so tabs and other whitespace stay and must be handled by
            // the patterns.
            string lineKey = line.Trim(new Char[] { ' ' });
            lineKey = cutKeyPattern(lineKey);
            // Only the key decides whether the line counts; a non-empty key is returned even with
            // an empty value.
            if (lineKey.Length > 0)
            {
                string lineVal = line.Trim(new Char[] { ' ' });
                lineVal = cutValPattern(lineVal);
                return new string[] { lineKey, lineVal };
            }
            return null;
        }

        public void setReader(NormReader Reader)
        {
            this.reader = Reader;
        }

        public string[] next()
        {
            string[] ck = null;
            // Loops past lines without a key, so one call may consume many lines.
            while (true)
            {
                line = reader.ReadLine();
                // A null from the reader marks the end of input and is passed on to the caller.
                if (line == null)
                    return null;
                ck = getKeyValueFromLine(line);
                if (ck != null)
                    return ck;
            }
        }

    }

    /// <summary>
    /// This fixed GUID identifies the interface when it is exposed to COM.
    /// </summary>
    [GuidAttribute("96AE6ACE-BE54-4d13-8EAD-7BDC80D97833")]
    public interface INormOps
    {
        void setCultureList(int DataType,string CultureList);
        DrabeTix.Data.Xml.DataState normalize(int DataType,
            string ToNormString,ref string NormedString);
        DrabeTix.Data.Xml.DataState normalizeFormat(int DataType,
            string ToNormString,
            ref string NormedString,
            string format,string CultureList,
            CultureInfo outCult,out CultureInfo usedCultureInfo);
        DrabeTix.Data.Xml.DataState normalizeReg(
            string ToNormString, ref string NormedString,
            string Pattern, string Replacement);

        DrabeTix.Data.Xml.DataState dbContains(string dbPath,string Key);
        void setupDbApprox(string pattern,string replace);
        /// <summary>
        /// These overloads take the same pattern and replacement arguments as the TableIterator
        /// constructors.
        /// </summary>
        void setupDbApprox(string pattern,string replace,
            string valPat, string valRep);
        void setDbApproxPath(string dbPath);
        void setDbApproxText(string dbText);
        void setDbApproxSublist(string subs,string cost);
        int lookupDbApprox(string Key,out string foundKey,
            out string val);
        void setupDbExtract(string pattern,string replace);
        void setupDbExtract(string pattern,string replace,
            string valPat, string valRep);
        void setDbExtractPath(string dbPath);
        DrabeTix.Data.Xml.DataState lookupDbExtract(string Key,out string val);
        DrabeTix.Data.Xml.DataState lookupDbExtractAll(
            string Key,ref string[] list);

        string translate(string toTranslate,string fromChars,string toChars);
        string translateSubstring(string toTranslate,
            string fromChars,string toChars,int start,int length);
        int[] NextIndexSetCol(int[] Index,int n);
        string NextIndexSetColStr(int[] Index,int n);
        string isValidConf(string confXmlFile,string confXsdFile);
        int DateType { get; }
        int AmountType { get; }
        int DecimalType { get; }
        int NonNegativeType { get; }
    }
}
