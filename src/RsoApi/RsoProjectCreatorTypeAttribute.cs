using System;

namespace RsoApi
{
    /// <summary>
    /// This attribute is to link project creators 
    /// and field description together
    /// </summary>
    [AttributeUsage(AttributeTargets.Class,
    AllowMultiple = false)]
    public class RsoProjectCreatorTypeAttribute : System.Attribute
    {
        Type type;
        string typeName = string.Empty;
        /// <summary>
        /// Constructs an attribute object.
        /// </summary>
        /// <param name="type">project creator type</param>
        public RsoProjectCreatorTypeAttribute(Type type)
        {
            this.type = type;
        }

        /// <summary>
        /// Constructs an attribute object.
        /// </summary>
        /// <param name="typeName">project creator type name</param>
        public RsoProjectCreatorTypeAttribute(string typeName)
        {
            this.typeName = typeName;
        }


        /// <summary>
        /// Returns the project creator type of the field description type.
        /// </summary>
        public Type Type
        {
            get
            {
                // The name is resolved on first access and then cached. throwOnError is true, so
                // an unknown name throws.
                if(type == null && !string.IsNullOrEmpty(typeName))
                {
                    type = Type.GetType(typeName, true);
                }
                return type;
            }
        }

    }
}
