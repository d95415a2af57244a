/*
 * Finds and caches the types that carry ClusterNodeObjectAttribute in the folder's DLLs matching a
 * fixed pattern. It looks up a display name for each type from the attribute's first constructor
 * argument. GetTypes fills the cache, so it must run before GetDisplayName.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Cluster.Gui
{
    class ClusterNodeObjectsManager
    {
        private static AttributeItem[] attributeItems;

        public static Type[] GetTypes(string folder)
        {
            List<Type> result = new List<Type>();

            // The scan runs only on the first call; later calls reuse its result and ignore their
            // folder argument.
            if (attributeItems == null)
            {
                attributeItems = AttributesManager.GetTypesFromLocation(folder, "DrabeTix*.dll", typeof(ClusterNodeObjectAttribute));
            }
            foreach (AttributeItem item in attributeItems)
            {
                result.Add(item.Type);
            }
            return result.ToArray();

        }

        /// <summary>
        /// Gets the display name for a certain type.
        /// The type must have the ClusterNodeObject attribute,
        /// </summary>
        public static string GetDisplayName(Type type)
        {
            // Matching uses Type equality, so the type should be one returned by GetTypes. With no
            // match, or with no constructor arguments, the full type name is returned.
            foreach (AttributeItem item in attributeItems)
            {
                if (item.Type == type)
                {
                    System.Collections.Generic.IList<System.Reflection.CustomAttributeTypedArgument> args = item.CustomAttributeData.ConstructorArguments;
                    if (args.Count > 0)
                    {
                        return args[0].Value.ToString();
                    }
                }
            }
            return type.FullName;
        }
    }
}
