/*
 * Holds public positive, neutral and negative match tallies, each starting at zero.
 */
namespace Bob
{
    public class EntityMatchCounters
    {
        public int posCount;
        public int neutralCount;
        public int negCount;

        public EntityMatchCounters()
        {
            posCount = 0;
            neutralCount = 0;
            negCount = 0;
        }
    }
}
