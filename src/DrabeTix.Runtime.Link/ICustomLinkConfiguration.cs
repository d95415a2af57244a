using System;

namespace DrabeTix.Runtime.Link
{
  public interface ICustomLinkConfiguration
  {
    string Label { get;  }

    /// <summary>
    /// The type of custom link
    /// </summary>
    Type CustomLinkType { get;  }

    Type ConfigurationControlType { get; }

    /// <summary>
    /// Write-only: the value cannot be read back through this interface.
    /// </summary>
    bool BobApplication { set; }

    void Check();
    System.Net.SecurityProtocolType SecurityProtocolType { get; set; }
    /// <summary>
    /// Callers get a separate configuration object they can change.
    /// </summary>
    ICustomLinkConfiguration Clone();
    /// <summary>
    /// Deletes any user relevant information in the configuration.
    /// </summary>
    void StripUserData();
  }
}
