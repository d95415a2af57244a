/*
 * Wraps a table row with the page it lies on and grows the row's zone to cover its valid cells on
 * that page.
 */
using System.Drawing;
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Engine
{
    public class VoterRow
    {
        public int PageIndex { get; set; }
        public TableRow Field { get; set; }

        // constructors
        public VoterRow(TableRow field)
        {
            Field = field;
            // PageIndex stays -1 only when the row is null, since DetermineZone assigns it
            // otherwise.
            PageIndex = -1;
            DetermineZone();
        }

        public void DetermineZone()
    {
        if (Field != null)
        {
            PageIndex = AlgorithmicHelper.DeterminePageForRow(Field);
            foreach (Field f in Field.Fields)
            {
                if (AlgorithmicHelper.IsValidField(f, true))
                {
                    if (ArtDataPoolHelper.GetPageIndex(f) == PageIndex)
                    {
                        // The zone is unioned, never reset, so a non-empty zone set before the
                        // call is kept. Cells at (10,10,20,5) and (40,12,30,5) give (10,10,60,7).
                        if (Field.Zone.IsEmpty)
                        {
                            Field.Zone = f.Zone;
                        }
                        else
                        {
                            Field.Zone = Rectangle.Union(Field.Zone, f.Zone);
                        }
                    }
                }
            }
        }
    }
    }
}
