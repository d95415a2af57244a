/*
 * Learns how often short normalized text shapes occur by hashing each word into a fixed number of
 * classes and counting hits per class. Class 0 collects words rejected by IsPossibleKey; the other
 * words spread over classes 1 to numClasses−1. AddString adds keywordStep per word and halves
 * every count once the total grows large. GetLikelihood compares a word's class count with an even
 * share, and Serialize/Deserialize round-trip the counts as text.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;


namespace ZENRATOR.Table
{
    public class Keyword
    {
        #region classdata

        /// <summary>
        /// Every count starts at 1, so unseen classes still have a non-zero likelihood.
        /// </summary>
        private int[] textClassCounts;

        private readonly int numClasses;

        /// <summary>
        /// Cached total of textClassCounts; AddString updates it incrementally, while the
        /// constructor, Deserialize and Shrink recompute it.
        /// </summary>
        private int sumAll;

        private readonly int keywordStep;

        #endregion classdata

        public Keyword(TableParams parameters)
        {
            this.numClasses = parameters.NumKeywordClasses;
            this.keywordStep = parameters.KeywordStep;
            this.textClassCounts = new int[this.numClasses];
            for (int i = 0; i < this.numClasses; i++)
            {
                this.textClassCounts[i] = 1;
            }
            RecomputeSum();
        }

        public void AddString(string str)
        {
            int hc = GetHashcode(str);
            this.textClassCounts[hc] += this.keywordStep;
            this.sumAll += this.keywordStep;
            // The cap is 20000 steps; halving keeps sums bounded and lets later words outweigh old
            // ones.
            if (this.sumAll > this.keywordStep * 20000)
            {
                //Shrink the statistics.
                Shrink();
            }
        }

        /// <summary>
        /// Returns the class count times numClasses over the total, before limiting. For example,
        /// 100 classes, a total of 400 and a count of 12 give 3.0, three times an even share. A
        /// zero total, which is possible after halving, returns 1.0.
        /// </summary>
        public double GetLikelihood(string geoword, TableParams parameters)
        {
            if (this.sumAll == 0)
            {
                return 1.0;
            }
            else
            {
                int hc = GetHashcode(geoword);
                return StatisticsNumber.LimitLikelihood((double)(this.textClassCounts[hc] * this.numClasses) / (double)this.sumAll, parameters);
            }
        }

        /// <summary>
        /// Reports up to five of the most frequent classes. A class must have a count above 1 to
        /// appear; on equal counts the lower index wins because the test is strictly greater.
        /// </summary>
        public string Dump(FulltextContainer pages)
        {
            var sb = new StringBuilder( );
            
            var dumped = new List<int>( );
            for (int i = 0; i < 5; i++)
            {
                int max = 0;
                int maxV = 1;
                for (int j = 0; j < this.textClassCounts.Length; j++)
                {
                    if ((this.textClassCounts[j] > maxV) && !dumped.Contains(j))
                    {
                        max = j;
                        maxV = this.textClassCounts[j];
                    }
                }

                if (maxV <= 1)
                {
                    //no more interesting keywords
                    break;
                }
                Dump(max, pages, sb);
                dumped.Add(max);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the count, then example words from the pages that hash to class n. Scanning a
        /// page stops once five examples are gathered. Class 0 gets "." because it holds every
        /// rejected word rather than one text shape.
        /// </summary>
        private void Dump(int n, FulltextContainer pages, StringBuilder sb)
        {
            sb.Append(this.textClassCounts[n].ToString( ) + "× e.g. ");
            var examples = new List<string>( );

            //limitation on dumping hash classes feature
            if (n == 0)
            {
                examples.Add(".");
            }
            else
            {
                for (int i = 0; i < pages.Length; i++)
                {
                    foreach (string word in pages.GetNthPage(i).Geowords.Select(x => x.Value))
                    {
                        if (!examples.Contains(word) && GetHashcode(word) == n)
                        {
                            examples.Add(word);
                            if (examples.Count == 5)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            
            for (int i = 0; i < examples.Count; i++)
            {
                // Examples are quoted, joined by commas, and the last is followed by "; ". With no
                // examples, only the count prefix is written.
                sb.Append("\'" + examples[i] + "\'");
                if (i == examples.Count - 1)
                {
                    sb.Append("; ");
                }
                else
                {
                    sb.Append(",");
                }

            }
        }

        public string Serialize()
        {
            var sb = new StringBuilder( );
            sb.Append(this.textClassCounts.Length);
            foreach (int i in this.textClassCounts)
            {
                // The output is the class count followed by each count, each preceded by '▫';
                // Deserialize expects exactly this layout.
                sb.Append('▫');
                sb.Append(i);
            }
            return sb.ToString();
        }

        public static Keyword Deserialize(int modelVersion, string str, TableParams parameters)
        {
            string[] arr = str.Split(new[] { '▫' });
            // The piece count and the leading number must both match NumKeywordClasses; otherwise
            // an ArgumentOutOfRangeException is thrown. int.Parse throws on non-numeric pieces.
            if (arr.Length != parameters.NumKeywordClasses + 1)
            {
                throw new ArgumentOutOfRangeException("Cannot deserialize to Keyword: " + str);
            }
            if (int.Parse(arr[0]) != parameters.NumKeywordClasses)
            {
                throw new ArgumentOutOfRangeException("Unexpected length, cannot deserialize to Keyword: " + str);
            }
            var ret = new Keyword(parameters);
            ret.textClassCounts = new int[parameters.NumKeywordClasses];
            for (int i = 0; i < parameters.NumKeywordClasses; i++)
            {
                ret.textClassCounts[i] = int.Parse(arr[i + 1]);
            }
            // The sum is recomputed because the constructor's total was based on the all-ones
            // counts.
            ret.RecomputeSum();
            return ret;
        }

        /// <summary>
        /// all numbers are converted to zeroes, all letters are upcased.
        /// </summary>
        /// <returns></returns>
        private static string FormatGeoword(string geoword)
        {
            if (geoword == null)
            {
                return null;
            }

            char[] arr = new char[0];
            // Words of up to six characters keep every position, with digits changed to '0' and
            // letters upcased.
            if (geoword.Length <= 6)
            {
                //Max. 6 character keywords
                arr = new char[geoword.Length];
                for (int i = 0; i < geoword.Length; i++)
                {
                    if (Char.IsDigit(geoword[i]))
                    {
                        arr[i] = '0';
                        continue;
                    }
                    arr[i] = Char.ToUpper(geoword[i]);
                }
            }
            else
            {
                //Max. 6 character keywords
                arr = new char[6];
                int pl = 0;
                for (int i = 0; i < geoword.Length; i++)
                {
                    if (Char.IsDigit(geoword[i]))
                    {
                        arr[pl] = '0';
                    }
                    else
                    {
                        arr[pl] = Char.ToUpper(geoword[i]);
                    }

                    // After the third character the index jumps to the last three. For example,
                    // "ABCDEFGH" yields "ABCFGH".
                    if (i == 2)
                    {
                        i += geoword.Length - 6;
                    }
                    pl++;
                }
            }
            return new string(arr);
        }

        /// <summary>
        /// Words failing IsPossibleKey go to class 0. Others are normalized and hashed so that
        /// words with the same shape share a class; for example, "20 kg" and "35 kg" both become
        /// "00 KG". Each UTF-16 byte is weighted by its position, summed, reduced modulo
        /// numClasses−1 and shifted by one, giving a class from 1 to numClasses−1.
        /// </summary>
        internal int GetHashcode(string geoword)
        {
            if(!IsPossibleKey(geoword))
            {
                return 0;
            }
           
            // hash less specific. Allows learning of "values with number" like "20 kg" in one hashcode
            Encoding n = Encoding.Unicode;
            geoword = FormatGeoword(geoword);
            int sum = 0;
            byte[] b = n.GetBytes(geoword);
            
            int pos = 1;
            foreach (byte i in b)
            {
                sum += i * pos;
                pos++;
            }
            sum %= this.numClasses - 1;
            return sum + 1;
        }

        internal static bool IsPossibleKey(string geoword)
        {
            if (geoword == null)
            {
                return false;
            }

            // A two-character word may contain no character other than letters or digits. Longer
            // words may contain up to half their length; for example, "a-b" allows one and passes,
            // while "a--" fails.
            int maxSpecials = geoword.Length == 2 ? 0 : geoword.Length / 2;
            int specials = 0;
            foreach( var ch in geoword )
            {
                if (Char.IsLetterOrDigit(ch))
                {
                    continue;
                }
                specials++;
                if (specials > maxSpecials)
                {
                    return false;
                }
            }
            return true;
        }

        private void RecomputeSum()
        {
            this.sumAll = this.textClassCounts.Sum();
        }

        internal void Shrink()
        {
            for (int i = 0; i < this.numClasses; i++)
            {
                // Integer halving turns counts of 1 into 0, so untouched classes lose their
                // initial weight.
                this.textClassCounts[i] /= 2;
            }
            RecomputeSum();
        }
    }
}
