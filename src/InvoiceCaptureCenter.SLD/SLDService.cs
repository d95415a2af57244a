/*
 * Defines the contract that remote clients use to read or replace the configuration and to trigger
 * a collection. A MarshalByRefObject wrapper forwards each call to the service instance, so the
 * service is reached over remoting through this wrapper and is not itself the published object.
 * Its null lease keeps the wrapper alive for as long as it is published.
 */
using System;

namespace InvoiceCaptureCenter.SLD {
  /// <summary>
  /// Interface for remote retrieval of SLD data.
  /// </summary>
  public interface ISLDService {
    /// <summary>
    /// Get or sets configuration data.
    /// </summary>
    SLDConfigurationData SLDConfigurationData { get; set; }

    /// <summary>
    /// Collects the machine configuration to create the SLD data file.
    /// </summary>
    void Collect(SLDConfigurationData config);
  }

  /// <summary>
  /// Every member delegates unchanged to innerSLDService, so setting SLDConfigurationData remotely
  /// also persists the file through the service's setter.
  /// </summary>
  internal class SLDServiceRemote : MarshalByRefObject, ISLDService {
    private ISLDService innerSLDService;

    public SLDServiceRemote(ISLDService sldService) {
      this.innerSLDService = sldService;
    }

    public SLDConfigurationData SLDConfigurationData {
      get {
        return innerSLDService.SLDConfigurationData;
      }
      set {
        innerSLDService.SLDConfigurationData = value;
      }
    }

    public void Collect(SLDConfigurationData config) {
      innerSLDService.Collect(config);
    }

#pragma warning disable 108 // would need "new" keyword otherwise
    /// <summary>
    /// Returning null gives an infinite lease, so clients can hold the proxy indefinitely.
    /// </summary>
    public override object InitializeLifetimeService() {
      // override to eliminate timeout for expose the remote object to .NET Remoting
      return null;
    }
#pragma warning restore 108 // would need "new" keyword otherwise
  }
}
