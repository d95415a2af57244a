/*
 * Validates and normalizes candidate identifier strings. doIt strips a "CIF_" prefix and
 * punctuation from each candidate and checks its nine characters with one of two check-character
 * schemes. It retries a failing value that starts with '8' with a 'B' in its place. It returns the
 * first result for each distinct valid value, in input order. The results passed in are changed in
 * place, so callers holding them see the cleaned values even for candidates that are dropped.
 */
namespace Bob
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using DrabeTix.Diagnostics.Tracing;

    public class CIFnumberChecker
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(CIFnumberChecker));

        /// <summary>
        /// Each list element is cast to BobStringResult by the foreach, so any other BobResult
        /// subtype in the list throws InvalidCastException.
        /// </summary>
        public static List<BobResult> doIt(List<BobResult> rawCifNumbers)
        {
            List<BobResult> retArr = new List<BobResult>();

            foreach (BobStringResult bobRes in rawCifNumbers)
            {
                // if strings start with CIF_ remove them
                if (bobRes.Value.StartsWith("CIF_"))
                {
                    // Value and RawResult are checked separately: one can keep its prefix while
                    // the other loses it. Only Value is cleaned and validated below.
                    bobRes.Value = bobRes.Value.Remove(0, 4);
                }

                // if strings start with CIF_ remove them
                if (bobRes.RawResult.StartsWith("CIF_"))
                {
                    bobRes.RawResult = bobRes.RawResult.Remove(0, 4);
                }

                // clean up the slashs and dots
                bobRes.Value = bobRes.Value.Replace("/", string.Empty);
                bobRes.Value = bobRes.Value.Replace(".", string.Empty);
                bobRes.Value = bobRes.Value.Replace("-", string.Empty);
                bobRes.Value = bobRes.Value.Replace("'", string.Empty);

                // The '8' retry runs only after the original value has failed. For example,
                // "812345678" fails first, then "B12345678" is tried and, if it passes, replaces
                // Value before insertion.
                if (checkDigitCIF(bobRes.Value))
                {
                    insertIfNeeded(bobRes, retArr);
                }
                else if (bobRes.Value.Length > 0 && bobRes.Value[0] == '8')
                {
                    // a leading 8 may be a misread B
                    string tmp = "B" + bobRes.Value.Substring(1, bobRes.Value.Length - 1);
                    if (checkDigitCIF(tmp))
                    {
                        bobRes.Value = tmp;
                        insertIfNeeded(bobRes, retArr);
                        continue;
                    }
                }
            }

            return retArr;
        }

        /// <summary>
        /// Deduplicates by Value with a linear scan, so the first result holding a given value wins
        /// and later ones are discarded.
        /// </summary>
        private static void insertIfNeeded(BobStringResult res, List<BobResult> list)
        {
            bool bFound = false;

            foreach (BobStringResult tmp in list)
            {
                if (tmp.Value == res.Value)
                {
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
            {
                list.Add(res);
            }
        }

        /// <summary>
        /// Anything not exactly nine characters fails at once. A leading letter other than K, L, M,
        /// X, Y or Z uses method A. Digits and those six letters use method B.
        /// </summary>
        private static bool checkDigitCIF(string cifString)
        {
            if (string.IsNullOrEmpty(cifString)
                || cifString.Length != 9)
            {
                return false;
            }

            if (char.IsLetter(cifString[0])
                && cifString[0] != 'K'
                && cifString[0] != 'L'
                && cifString[0] != 'M'
                && cifString[0] != 'X'
                && cifString[0] != 'Y'
                && cifString[0] != 'Z')
            {
                return checkDigitCIF_MethodA(cifString);
            }

            return checkDigitCIF_MethodB(cifString);
        }

        /// <summary>
        /// Sums the digits at indexes 2, 4 and 6 plus digitSum of those at 1, 3, 5 and 7. It takes
        /// 10 minus the last digit of the total, so a total of 31 gives 9. The last character may
        /// match either that number as a digit ('9') or as a letter counted from 'A' as 1 ('I'). A
        /// total ending in 0 gives 10, accepted as 'J' or '0'. A non-digit in those positions makes
        /// int.Parse throw, which returns false.
        /// </summary>
        private static bool checkDigitCIF_MethodA(string cifString)
        {
            try
            {
                int Pari = int.Parse(cifString.Substring(2, 1)) + int.Parse(cifString.Substring(4, 1))
                    + int.Parse(cifString.Substring(6, 1));
                int Dispari = digitSum(cifString[1]);
                Dispari = Dispari + digitSum(cifString[3]);
                Dispari = Dispari + digitSum(cifString[5]);
                Dispari = Dispari + digitSum(cifString[7]);

                int Totale = Pari + Dispari;
                int Ultima = 10 - int.Parse(Totale.ToString(CultureInfo.InvariantCulture).Last().ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                char resCifLetter = (char)(64 + Ultima);

                if (Ultima == 10)
                {
                    Ultima = 0;
                }

                if ((cifString[8] == resCifLetter)
                    || (cifString[8].ToString(CultureInfo.InvariantCulture) == Ultima.ToString(CultureInfo.InvariantCulture)))
                {
                    return true;
                }
            }
            catch
            {
                trace.WriteFine($"checkDigitCIF_MethodA catched false for {cifString}");
                return false;
            }

            trace.WriteFine($"checkDigitCIF_MethodA returned false for {cifString}");
            return false;
        }

        /// <summary>
        /// Doubles the digit and adds the decimal digits of the product, e.g. 7 gives 14 and then
        /// 1+4 = 5.
        /// </summary>
        private static int digitSum(char x)
        {
            string Temp = (2 * int.Parse(x.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);
            int res = 0;
            for (int i = 0; i < Temp.Length; i++)
            {
                res = res + int.Parse(Temp[i].ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            }

            return res;
        }

        /// <summary>
        /// Y and Z are first replaced by 1 and 2, so all eight leading characters are digits. Any
        /// other leading letter (K, L, M, X) is skipped and only the seven digits after it are
        /// used. That number modulo 23 indexes ControlChars, e.g. 12345678 % 23 = 14 selects 'Z',
        /// which the ninth character must equal. Non-numeric input throws inside the try and
        /// returns false.
        /// </summary>
        private static bool checkDigitCIF_MethodB(string cifString)
        {
            char[] ControlChars = { 'T', 'R', 'W', 'A', 'G', 'M', 'Y', 'F', 'P', 'D', 'X', 'B', 'N', 'J', 'Z', 'S', 'Q', 'V', 'H', 'L', 'C', 'K', 'E' };
            char cifLetter;

            try
            {
                if (cifString[0] == 'Y')
                {
                    // replacment for special codes
                    cifString = "1" + cifString.Substring(1, 8);
                }
                else if (cifString[0] == 'Z')
                {
                    // replacment for special codes
                    cifString = "2" + cifString.Substring(1, 8);
                }

                string cifDigitsString = cifString.Substring(0, 8);
                if (char.IsLetter(cifString[0]))
                {
                    cifDigitsString = cifString.Substring(1, 7);
                }

                int Temp = int.Parse(cifDigitsString, CultureInfo.InvariantCulture) % 23;
                cifLetter = ControlChars[Temp];

                if (cifString[8] == cifLetter)
                {
                    return true;
                }
            }
            catch
            {
                trace.WriteFine($"checkDigitCIF_MethodB catched false for {cifString}");
                return false;
            }

            trace.WriteFine($"checkDigitCIF_MethodB returned false for {cifString}");
            return false;
        }
    }
}
