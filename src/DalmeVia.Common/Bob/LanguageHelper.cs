/*
 * Turns the first culture into a language code by cutting at its first hyphen, so "de-CH" gives
 * "de" and "fr" stays "fr"; an empty array gives "en".
 */
namespace Bob
{
  public static class LanguageHelper
  {
    public static string GetLanguage(string[] cultures)
    {
      string language = "en";

      if (cultures.Length > 0)
      {
        string primary = cultures[0];
        int pos = primary.IndexOf("-");
        language = pos == -1 ? primary : primary.Substring(0, pos);
      }
      return language;
    }
  }
}
