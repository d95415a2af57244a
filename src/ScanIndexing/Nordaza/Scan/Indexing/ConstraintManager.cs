/*
 * Lists the single known constraint type and builds constraints by type name through reflection,
 * optionally loading their settings from a config node right after construction.
 */
using System;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Indexing
{
    public class ConstraintManager
    {
        public static Type[] ConstraintTypes
        {
            get
            {
                Type[] types = new Type[1];
                types[0] = typeof(Nordaza.Scan.Indexing.Constraints.ConstraintMinMax);
                return types;
            }
        }

        public static IConstraint CreateConstraint(String type)
        {
            // The name must resolve through Type.GetType, and the type needs a public
            // parameterless constructor.
            return (IConstraint)Type.GetType(type).GetConstructor(Type.EmptyTypes).Invoke(null);
        }

        public static IConstraint CreateConstraint(String type, IConfigNode config)
        {
            IConstraint c = CreateConstraint(type);
            c.Deserialize(config);
            return c;
        }
    }
}
