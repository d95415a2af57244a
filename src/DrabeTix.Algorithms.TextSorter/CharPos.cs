/*
 * Holds one recognised character: its box, its character code and a 0 to 100 confidence. It also
 * holds the rules that decide whether the character counts as a normal sign for measuring a line's
 * top and height. IsNormChar handles Latin-1, Cyrillic and Greek codes itself. It hands Asian
 * text, and every other code from 256 upward, to IsAsianNormChar, which passes the Thai block on
 * to IsThaiNormChar.
 */
namespace DrabeTix.Algorithms.TextSorter
{
    public class CharPos
    {
        private Box zone;
        private char ch;
        /// <summary>
        /// TextSegment reads this as recognition confidence: its average feeds AverageOcr, and 1 -
        /// Conf/100 is one term of the speckle test.
        /// </summary>
        private int conf; // 0 - 100

        public CharPos()
        {
            zone = new Box();
            // '\0' marks an empty or blanked entry. TextSegment sets it on despeckled characters
            // and skips it when building its string.
            ch = '\0';
             conf = 0;
        }

        public Box Zone
        {
            get { return zone; }
            set { zone = value; }
        }

        public char Ch
        {
            get { return ch; }
            set { ch = value; }
        }

        public int Conf
        {
            get { return conf; }
            set { conf = value; }
        }

        /// <summary>
        /// In the Latin-1 part, '%', '&amp;', digits, codes 64 to 90 and only the lowercase b, d,
        /// f, h, k, l and t return true, and codes 123 to 255 return false. Example: 'h' (104)
        /// returns true and 'a' (97) returns false.
        /// </summary>
        public bool IsNormChar(bool asianText)
        {
            // With asianText set, only the Asian ranges are checked, so even digits and Latin
            // capitals return false.
            if (asianText)
                return IsAsianNormChar();

            int ord = ch;
            if (ord < 37)
                return false;
            else if (ord < 256) // latin-1
            {
                // &, 0-9, A-Z, a-z with any variation of accent mark (but no i or j)
                if (ord < 64) // ascii % & 0-9
                {
                    if (ord > 47)
                    {
                        if (ord < 58)
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        if (ord == '%' || ord == '&')
                            return true;
                        else
                            return false;
                    }
                }
                else if (ord < 91) // ascii A-Z
                {
                    return true;
                }
                else if (ord <= 'z') // ascii a-z
                {
                    switch (ord)
                    {
                        case 'b':
                        case 'd':
                        case 'f':
                        case 'h':
                        case 'k':
                        case 'l':
                        case 't':
                            return true;
                        default:
                            return false;
                    }
                }
                else // not an ascii
                {
                    return false;
                }
            }
            else if (ord >= 1040 && ord <= 1071) // cyrillic A-Z
                return true;
            else if (ord >= 913 && ord <= 955) // greek A-Z
            {
                // Codes 913 to 937 all pass, but from 938 to 955 only the three listed codes do.
                if (ord <= 937)
                    return true;
                else // d, q or l
                {
                    switch (ord)
                    {
                        case 948: //greek letter "d"
                        case 952: // greek letter "q"
                        case 955: // greek letter "l"
                            return true;
                        default:
                            return false;
                    }
                }
            }
            else
                return IsAsianNormChar();
        }

        public bool IsAsianNormChar()
        {
            int ord = ch;

            if (ord >= 0x4E01 && ord <= 0x9FFF)
            { // CJK
                return true;
            }
            if (ord >= 0xAC00 && ord <= 0xD7AF)
            { // Hangul
                return true;
            }
            else if (ord > 0x0E00 && ord < 0x0E5C)
            { // Thai
                return IsThaiNormChar();
            }
            return false;
        }

        public bool IsThaiNormChar()
        {
            int ord = ch;

            // Within 0x0E01 to 0x0E32, the codes 0x0E0D to 0x0E10 and the seven listed codes are
            // rejected, and every other code passes. Outside that span, only 0x0E40, 0x0E41 and
            // 0x0E4F to 0x0E5B pass.
            if (ord >= 0x0E01 && ord <= 0x0E32)
            {
                // EXCLUDED thai-chars
                if (ord >= 0x0E0D && ord <= 0x0E10)
                    return false;

                switch (ord)
                {
                    case 0x0E1B:
                    case 0x0E1D:
                    case 0x0E1F:
                    case 0x0E24:
                    case 0x0E26:
                    case 0x0E2C:
                    case 0x0E31:
                        return false;
                    default:
                        return true;
                }
            }
            else if (ord == 0x0E40 || ord == 0x0E41 || (ord >= 0x0E4F && ord <= 0x0E5B))
            {
                return true; // LEADING CHARS & SPECIALS
            }
            return false;
        }


    }
}
