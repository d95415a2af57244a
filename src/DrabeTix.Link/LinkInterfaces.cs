using System;

namespace DrabeTix.Link {
  /// <summary>
  /// Link configuration interface.
  /// </summary>
  public interface ILinkConfiguration {
    /// <summary>
    /// Configuration label.
    /// </summary>
    string Label { get; }

    /// <summary>
    /// Custom link type.
    /// </summary>
    Type CustomLinkType { get; }

    /// <summary>
    /// Checks is configuration valid or not.
    /// </summary>
    void Check();

    /// <summary>
    /// Creates a copy of this configuration.
    /// </summary>
    /// <returns>Copy of this configuration.</returns>
    ILinkConfiguration Clone();

    /// <summary>
    /// Strips user confidentials from this configuration.
    /// </summary>
    void StripUserConfidentials();

    /// <summary>
    /// Saves configuration to saved string.
    /// </summary>
    /// <returns>Saved string.</returns>
    string Save();

    /// <summary>
    /// Loads configuration from saved string.
    /// </summary>
    /// <param name="saved">Saved string.</param>
    void Load(string saved);
  }

  /// <summary>
  /// Link configuration provider interface.
  /// </summary>
  public interface ILinkConfigurationProvider {
    /// <summary>
    /// Event fired, when configuration changed.
    /// </summary>
    event System.EventHandler ConfigurationChanged;

    /// <summary>
    /// Gets the default configuration type.
    /// </summary>
    /// <returns>Default configuration type.</returns>
    System.Type GetLinkConfigurationType();

    /// <summary>
    /// Gets the current configuration.
    /// </summary>
    /// <returns>Current configuration.</returns>
    ILinkConfiguration GetLinkConfiguration();

    /// <summary>
    /// Sets the current configuration.
    /// </summary>
    /// <param name="configuration">Configuration.</param>
    void SetLinkConfiguration(ILinkConfiguration configuration);

    /// <summary>
    /// Checks the configuration.
    /// </summary>
    void CheckConfiguration();
  }

  /// <summary>
  /// Node link interface.
  /// </summary>
  public interface INodeLink {
    /// <summary>
    /// Root URI.
    /// </summary>
    string RootUri { get; }

    /// <summary>
    /// Relative URI.
    /// </summary>
    string RelativeUri { get; }

    /// <summary>
    /// Full URI.
    /// </summary>
    string FullUri { get; }

    /// <summary>
    /// Checks is the given object equals this one.
    /// </summary>
    /// <param name="obj">Object to check.</param>
    /// <returns>true if object equals this one.</returns>
    bool Equals(Object obj);

    /// <summary>
    /// Gets a hash code for this instance.
    /// </summary>
    /// <returns>A 32-bit signed integer hash code.</returns>
    int GetHashCode();
  }

  /// <summary>
  /// Root link interface.
  /// </summary>
  public interface IRootLink {
    /// <summary>
    /// Link configuration.
    /// </summary>
    ILinkConfiguration LinkConfiguration { get; }

    /// <summary>
    /// Sends a ping.
    /// </summary>
    /// <returns>Send response.</returns>
    string Ping();

    /// <summary>
    /// Root URI.
    /// </summary>
    string RootUri { get; }

    /// <summary>
    /// Gets the given root link.
    /// </summary>
    /// <typeparam name="T">Type of root link.</typeparam>
    /// <returns>Root link.</returns>
    T GetRootLink<T>() where T : class, IRootLink;
  }
}
