using System;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Stats.Api;

namespace DrabeTix.Stats
{
  /// <summary>
  /// The address of the statistics service that every writer sends to
  /// ("net.tcp://server:23050/StatService").
  /// </summary>
  public static class StatItemWriterSetting
  {
    private static string serviceUrl;

    public static string ServiceUrl
    {
      get { return serviceUrl; }
      set { serviceUrl = value; }
    }
  }

  /// <summary>
  /// Fills one row (Data) and writes it to the statistics service named by
  /// StatItemWriterSetting.ServiceUrl.
  /// </summary>
  public class StatItemWriter<T> : IDisposable where T : StatItem, new()
  {
    private readonly T data = new T();
    private IStatService service;

    public T Data
    {
      get { return data; }
    }

    /// <summary>
    /// Sends the row to the service, into the given database (0 statistics, 1 reporting).
    /// </summary>
    public void Write(int database)
    {
      if (service == null)
      {
        service = Connect(StatItemWriterSetting.ServiceUrl);
      }
      service.Write(data.ToRecord(database));
    }

    public void Dispose()
    {
      service = null;
    }

    /// <summary>
    /// The service is published by .NET remoting on the port of its net.tcp address.
    /// </summary>
    private static IStatService Connect(string serviceUrl)
    {
      if (string.IsNullOrEmpty(serviceUrl))
      {
        throw new InvalidOperationException("No statistics service is set.");
      }
      Uri uri = new Uri(serviceUrl);
      string url = string.Format("tcp://{0}:{1}{2}", uri.Host, uri.Port, uri.AbsolutePath);
      // The process's one TCP channel, as the engine and the module server register it; without it
      // remoting would register a client-only channel under the name "tcp" that they look up.
      TrustedChannels.RegisterTcpChannel(0);
      return (IStatService)Activator.GetObject(typeof(IStatService), url);
    }
  }
}
