/*
 * Builds custom link objects from link configurations, and turns configurations into a string and
 * back. CreateNewLink reads the link type that the configuration names. It requires that type to
 * list T among its interfaces, then constructs it with the configuration as the only constructor
 * argument. SerializeLinkConfiguration hands the configuration to LinkConfigurationSerializer.
 * DeserializeLinkConfiguration reverses that: it parses the string, loads the named assembly,
 * resolves and checks the type, creates it and lets it load its own saved text. Each stage that
 * fails is rethrown as a new exception whose message names the stage, with the cause kept as the
 * inner exception.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DrabeTix.Link {
  /// <summary>
  /// Factory class for creating new custom link instances.
  /// </summary>
  internal static class LinkFactory {
    /// <summary>
    /// Creates a new custom link instance from the given configuration.
    /// </summary>
    /// <param name="config">Link configuration.</param>
    /// <returns>Custom link instance.</returns>
    public static T CreateNewLink<T>(ILinkConfiguration config) where T : class {
      if (config == null) {
        throw new ArgumentNullException("config", "Configuration must not be null.");
      }

      // Get custom link type from configuration.
      if (config.CustomLinkType == null) {
        throw new Exception("Custom link type must not be null.");
      }

      // Make sure custom link type is valid.
      List<Type> interfaces = new List<Type>(config.CustomLinkType.GetInterfaces());
      // GetInterfaces also returns interfaces inherited through other interfaces. However, only
      // interfaces appear in that list, so a class type passed as T never matches and always fails
      // here.
      if (!interfaces.Contains(typeof(T)))
        throw new Exception("Custom link type does not implement this interface type. " +
                            "Interface type = " + typeof(T).Name + ". Custom link type = " +
                            config.CustomLinkType.FullName + ".");

      // Create new custom link instance.
      T customLink;
      try {
        // The type needs a public constructor that accepts the configuration. An exception thrown
        // inside that constructor reaches the catch below and is wrapped with the type name.
        customLink = Activator.CreateInstance(config.CustomLinkType, config) as T;
      }
      catch (Exception ex) {
        throw new Exception("Unable to create custom link. " + ex.Message +
                            " Custom link type = " + config.CustomLinkType.FullName + ".", ex);
      }

      return customLink;
    }

    /// <summary>
    /// Serializes a link configuration to postable string.
    /// </summary>
    /// <param name="config">Link configuration.</param>
    /// <returns>Serialized string.</returns>
    public static string SerializeLinkConfiguration(ILinkConfiguration config) {
      // A null configuration gives null rather than an error, which mirrors the null check in
      // DeserializeLinkConfiguration.
      if (config == null)
        return null;

      // Serialize link configuration to string.
      try {
        LinkConfigurationSerializer serializer = new LinkConfigurationSerializer(config);
        return serializer.SaveToXmlString();
      }
      catch (Exception ex) {
        throw new Exception("Unable to serialize link configuration of type '" + config.GetType() + "'." +
                            " " + ex.Message, ex);
      }
    }

    /// <summary>
    /// Deserializes a link configuration from a string.
    /// </summary>
    /// <param name="serialized">Link configuration as serialized string.</param>
    /// <returns>Deserialized link configuration.</returns>
    public static ILinkConfiguration DeserializeLinkConfiguration(string serialized) {
      if (serialized == null)
        return null;

      LinkConfigurationSerializer serializer = null;
      try {
        serializer = LinkConfigurationSerializer.LoadFromXmlString(serialized);
      }
      catch (Exception ex) {
        throw new Exception("Unable to deserialize link configuration. " + ex.Message, ex);
      }

      Assembly linkConfigurationAssembly = null;
      try {
        // The assembly is loaded by the name stored in the serialized text, so it must be
        // resolvable in the current process.
        linkConfigurationAssembly = Assembly.Load(serializer.LinkConfigurationAssemblyName);
      }
      catch (Exception ex) {
        throw new Exception("Unable to get link configuration assembly " +
                            "'" + serializer.LinkConfigurationAssemblyName + "'" +
                            " for type " + "'" + serializer.LinkConfigurationTypeName + "'." +
                            " " + ex.Message, ex);
      }

      Type linkConfigurationType = null;
      try {
        // Assembly.GetType returns null for an unknown name instead of throwing. The GetInterfaces
        // call below then fails inside its try and is reported as a deserialization error.
        linkConfigurationType = linkConfigurationAssembly.GetType(serializer.LinkConfigurationTypeName);
      }
      catch (Exception ex) {
        throw new Exception("Unable to get link configuration type " + "'" + serializer.LinkConfigurationTypeName + "'." +
                            " " + ex.Message, ex);
      }

      try {
        List<Type> interfaces = new List<Type>(linkConfigurationType.GetInterfaces());
        if (!interfaces.Contains(typeof(ILinkConfiguration)))
          throw new Exception("Custom link configuration type '" + linkConfigurationType.FullName +
                              "' does not implement interface 'ILinkConfiguration'.");
      }
      catch (Exception ex) {
        throw new Exception("Unable to deserialize link configuration. " + ex.Message, ex);
      }

      ILinkConfiguration config;
      try {
        // Unlike CreateNewLink, this needs a parameterless constructor; the state is filled in
        // afterwards by Load.
        config = Activator.CreateInstance(linkConfigurationType) as ILinkConfiguration;
      }
      catch (Exception ex) {
        throw new Exception("Unable to create link configuration of type '" +
                            serializer.LinkConfigurationTypeName + "'." +
                            " " + ex.Message, ex);
      }

      try {
        // Only the nested configuration payload is passed, not the whole serialized string with
        // its assembly and type names.
        config.Load(serializer.LinkConfigurationSerialized);
      }
      catch (Exception ex) {
        throw new Exception("Unable to load link configuration of type '" +
                            config.GetType() + "'." +
                            " " + ex.Message, ex);
      }

      return config;
    }
  }
}
