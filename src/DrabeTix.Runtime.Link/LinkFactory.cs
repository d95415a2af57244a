/*
 * Creates an ICustomLink of the type named in a configuration, after checking that the type
 * implements ICustomLink, and passes that configuration to its constructor; every failure is
 * rethrown with a Resources message.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Runtime.Link.Properties;

namespace DrabeTix.Runtime.Link
{
    internal static class LinkFactory
    {
        public static ICustomLink CreateNewLink(ICustomLinkConfiguration config)
        {
            if (config == null) throw new ArgumentNullException("config", Resources.ConfigurationMustNotBeNull);
            if (config.CustomLinkType == null) throw new Exception(Resources.CustomLinkTypeMustNotBeNull);
            {
                List<Type> interfaceTypes = new List<Type>(config.CustomLinkType.GetInterfaces());

                // GetInterfaces includes interfaces inherited from base types, so ICustomLink may
                // come from anywhere in the type's hierarchy.
                if (!interfaceTypes.Contains(typeof(ICustomLink)))
                    throw new Exception(Resources.CustomLinkTypeDoesNotImplementThisInterfaceType + " " +
                        Resources.InterfaceType + " = " + typeof(ICustomLink).Name + ". " +
                        Resources.CustomLinkType + " = " + config.CustomLinkType.FullName + ".");
            }

            try
            {
                // Needs a constructor that accepts the config; a missing or throwing constructor
                // is wrapped below with the type name.
                return Activator.CreateInstance(config.CustomLinkType, new object[] { config }) as ICustomLink;
            }
            catch (Exception ex)
            {
                throw new Exception(Resources.UnableToCreateCustomLink + " " + ex.Message + " " +
                    Resources.CustomLinkType + " = " + config.CustomLinkType.FullName + ".", ex);
            }
        }
    }
}
