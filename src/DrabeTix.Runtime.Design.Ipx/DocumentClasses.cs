/*
 * An ArrayList with no added members or type checks.
 */
using System.Collections;

namespace DrabeTix.Runtime.Design.Ipx
{
    public class DocumentClasses : ArrayList
    {
        public DocumentClasses()
        {
        }
    }
}
