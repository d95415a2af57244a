/*
 * An ArrayList with no added members; DocumentClass keeps its types in one.
 */
using System.Collections;

namespace DrabeTix.Runtime.Design.Ipx
{
    public class DocumentTypes : ArrayList
    {
        public DocumentTypes()
        {
        }
    }
}
