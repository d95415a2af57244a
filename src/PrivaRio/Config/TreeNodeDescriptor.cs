/*
 * Defines a descriptor type that adds no members of its own and only forwards construction to
 * ItemDescriptor.
 */
namespace AlraVia.Cafe.Config
{
    public class TreeNodeDescriptor : ItemDescriptor
    {

        #region Constructors

        public TreeNodeDescriptor()
        {
            // Empty constructor
        }

        /// <summary>
        /// Passes both names unchanged to the ItemDescriptor constructor.
        /// </summary>
        public TreeNodeDescriptor(string interfaceName, string propertyName)
            : base(interfaceName, propertyName)
        {
            // Empty constructor
        }

        #endregion //Constructors

    }
}
