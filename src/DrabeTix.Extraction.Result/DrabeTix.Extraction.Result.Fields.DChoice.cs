/*
 * Holds one candidate character with its quality as parsed by DChar; a null or empty character is
 * stored as a single space, so Character is never null or empty.
 */
namespace DrabeTix.Extraction.Result
{
    public class DChoice
    {
        private string m_char;
        public string Character
        {
            get
            {
                return m_char;
            }
        }

        private int m_quality;
        public int Quality
        {
            get
            {
                return m_quality;
            }
        }

        public DChoice(string character, int quality)
        {
            if (string.IsNullOrEmpty(character))
                m_char = " ";
            else
                m_char = character;

            m_quality = quality;
        }
    }
}
