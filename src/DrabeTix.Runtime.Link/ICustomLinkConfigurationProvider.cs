/*
 * Reads, replaces and checks a link configuration, and raises ConfigurationChanged for listeners.
 */
using System;

namespace DrabeTix.Runtime.Link
{
  public interface ICustomLinkConfigurationProvider
  {
    event EventHandler ConfigurationChanged;

    Type GetLinkConfigurationType();

    ICustomLinkConfiguration GetLinkConfiguration();
    void SetLinkConfiguration(ICustomLinkConfiguration configuration);

    void CheckConfiguration();
  }
}
