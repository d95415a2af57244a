/*
 * Estimates whether a text leans toward decimal-comma or decimal-dot conventions by tallying
 * indicator characters and words in at most its first 10,000 characters. The results come back as
 * two out counters rather than a verdict.
 */
using System.Linq;

namespace ZENRATOR.IntelligentNormalization
{
  public class Country
  {
    private static readonly char[] decimalCommaIndicators =
      { 'ñ', 'Ñ', 'ß', 'ä', 'Ä', 'ö', 'Ö', 'ü', 'Ü', // Germany
        'š', 'Š', 'č', 'Č', 'ž', 'Ž', // Czech Republic, Slowakia
        'ő', 'Ő', 'ű', 'Ű', // Hungary
        'ș', 'Ș', 'ț', 'Ț', 'ă', 'Ă', '₺', // Romania, Turkey
        'ş', 'Ş', 'İ', // Turkey
        'å', 'Å', 'æ', 'Æ', 'ø', 'Ø', // Norway
        'ą', 'Ą', 'ę', 'Ę', 'ł', 'Ł', 'Ś', 'ś', 'ź', 'Ź', 'ż', 'Ż', 'ç', 'Ç', // Poland
        '₽', 'д', 'и', 'н', 'п', 'т', 'р', 'л', // Russia
        'α', 'ε', 'ν', 'ρ', 'τ', 'σ', 'δ', // Greek
        '₫', 'ạ', 'ả', 'ệ', 'ộ', 'ư', 'ủ' // Vietnam
      };

    private static readonly char[] decimalDotIndicators =
      { '$', '£', '¥', // US dollar, Pound, Yen
        'ん', 'き', 'か', 'ょ', 'の', // Japan
        '人', '大', '本', '中', '日', '年', '有', '店', '的', // Japan and China
        '₩', '이', '다', '는', '을', '가', // Korea
        '฿', 'น', 'ร', 'ก', // Thailand
        '₹' // India
      };

    private static readonly string[] decimalCommaStringIndicators = { " pour ", " avec " , " vous " };
    private static readonly string[] decimalDotStringIndicators = { " the ", " and ", " that " };

    public static void ConcludeDecimalDelimiterFromFulltext(string fulltext, out int countryDecimalCom, out int countryDecimalDot)
    {
      if (fulltext.Length > 10000)
      {
        fulltext = fulltext.Substring(0, 10000);
      }
      countryDecimalCom = 0;
         countryDecimalDot = 0;
      int i = 0;
      // Each occurrence counts once, and a character found in the comma list is not checked
      // against the dot list.
      foreach (var c in fulltext)
      {
        if (decimalCommaIndicators.Contains(c))
        {
          countryDecimalCom++;
        }
        else if (decimalDotIndicators.Contains(c))
        {
          countryDecimalDot++;
        }
        i++;
      }
      foreach (var str in decimalCommaStringIndicators)
      {
        countryDecimalCom += CountStringInFulltext(fulltext, str);
      }
      foreach (var str in decimalDotStringIndicators)
      {
        countryDecimalDot += CountStringInFulltext(fulltext, str);
      }
    }

    /// <summary>
    /// Returns 1 when str occurs anywhere and 0 otherwise, so each indicator word adds at most one
    /// however often it appears. The surrounding spaces mean a word at the very start or end of the
    /// text, or next to punctuation, is not found. For example, "Straße and the" gives one comma
    /// hit for 'ß' and one dot hit for " and ", but none for " the ".
    /// </summary>
    static int CountStringInFulltext(string fulltext, string str)
    {
      if (fulltext.IndexOf(str) >= 0)
        return 1;
      return 0;
    }
  }
}
