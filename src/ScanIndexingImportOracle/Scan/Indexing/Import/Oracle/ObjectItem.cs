using System;
using System.ComponentModel;

namespace Scan.Indexing.Import.Oracle
{
    /// <summary>
    /// DTO object for holding type information about an item.
    /// </summary>
    public class ObjectItem
    {
        private string m_name;
        /// <summary>An object containing type information about a property.</summary> 
        private Type m_oType;
        /// <summary>Determines whether the type is a collection</summary> 
        private bool m_isCollection;
        /// <summary>
        /// Default parameterless constructor.
        /// </summary>
        public ObjectItem()
        {   
                    
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <param name="type">Type of the property</param>
        public ObjectItem(string name, Type type)
        {
            // Name is also the key in TypeCollection, and changing it later does not update that
            // key.
            m_name = name;
            m_oType = type;
        }

        /// <summary>
        /// Sets/gets a value to determine wether the propety type is a collection.
        /// </summary>
        [Browsable(false)]
        public bool IsCollection
        {
            // This is never set by either constructor, so it stays false unless assigned.
            get
            {
                return m_isCollection;
            }
            set
            {
                m_isCollection = value;
            }
        }
        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        [Browsable(false)]
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        /// <summary>
        /// Gets an instance of Type with information about the type.
        /// </summary>
        public Type ObjectType
        {
            // This is null when the parameterless constructor was used and nothing was assigned.
            get
            {
                return m_oType;
            }
            set
            {
                m_oType = value;
            }
        }

        /// <summary>
        /// Overridden. See <see cref="System.Object"/>.
        /// </summary>
        /// <returns>Returns the item's name.</returns>
        public override string ToString()
        {
            // Lists and combo boxes show this text, which is null for an item built without a
            // name.
            return m_name;
        }
    }
}
