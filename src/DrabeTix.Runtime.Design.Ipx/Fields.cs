using System.Collections;

namespace DrabeTix.Runtime.Design.Ipx
{
    /// <summary>
    /// Summary description for Fields.
    /// </summary>
    public class Fields : ArrayList
    {
        /// <summary>
        /// A plain ArrayList under its own name, so items are not checked for type.
        /// </summary>
        public Fields() : base()
        {
        }
    }
}
