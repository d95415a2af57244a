
namespace Lorvidex.Data
{
    public partial class ItemQualifier
    {
        /// <summary>
        /// Parameterless constructor of the partial class.
        /// </summary>
        public ItemQualifier()
        {
        }
    }
}
