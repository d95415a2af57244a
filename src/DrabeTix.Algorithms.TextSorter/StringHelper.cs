/*
 * Static counterpart of the character tests on CharPos, taking the character as an argument so
 * TextSegment can classify codes without a CharPos instance. The rules match: IsNormChar checks
 * Latin-1, Cyrillic and Greek and hands everything else, or all Asian text, to IsAsianNormChar.
 * IsAsianNormChar accepts CJK and Hangul directly and delegates the Thai block to IsThaiNormChar.
 * IsThaiCharacter only tests membership in that Thai block.
 */
namespace DrabeTix.Algorithms.TextSorter
{
    public static class StringHelper
    {
        /// <summary>
        /// Example traces: '%' (37) and '5' (53) return true; 'g' (103) is a lowercase letter
        /// outside the list and returns false; code 201 falls in 123 to 255 and returns false; code
        /// 0x4E2D reaches IsAsianNormChar and returns true even when asianText is false.
        /// </summary>
        public static bool IsNormChar(char ch, bool asianText)
        {
            if (asianText)
                return IsAsianNormChar(ch);

            int ord = ch;
            // Codes 0 to 36, which include space and all control characters, are never normal.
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
                return IsAsianNormChar(ch);
        }

        public static bool IsAsianNormChar(char ch)
        {
            int ord = ch;

            // CJK and Hangul return true directly. The Thai span 0x0E01 to 0x0E5B checked below is
            // the same one IsThaiCharacter tests.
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
                return IsThaiNormChar(ch);
            }
            return false;
        }

        public static bool IsThaiNormChar(char ch)
        {
            int ord = ch;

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

        /// <summary>
        /// Matches every code in 0x0E01 to 0x0E5B, including those IsThaiNormChar rejects.
        /// TextSegment uses it to skip its edge double-speck and interior speck passes.
        /// </summary>
        public static bool IsThaiCharacter(char ch)
        {
            return ch > 0x0E00 &&  ch < 0x0E5C;
        }
    }
}
