// Stand-in for the statistics server, which is not in the first commit: it publishes the statistics
// service by .NET remoting on the port of its address and appends every row it takes to
// <folder>/<database>/<table>.txt (tab-separated, a header line of "name:type(size)" columns).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using DrabeTix.Stats.Api;

namespace DrabeTix.Stats.StatService
{
  public class StatServiceHost : MarshalByRefObject, IStatService
  {
    private readonly string folder;

    public StatServiceHost(string folder)
    {
      this.folder = folder;
    }

    /// <summary>Usage: DrabeTix.Stats.StatService.exe [port (23050)] [folder (./Statistics)]</summary>
    public static void Main(string[] args)
    {
      int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 23050;
      string folder = Path.GetFullPath(args.Length > 1 ? args[1] : "Statistics");
      Start(port, folder);
      Console.WriteLine("Statistics service on net.tcp://localhost:{0}/StatService, rows in {1}; Enter ends it.", port, folder);
      Console.ReadLine();
    }

    /// <summary>Publishes a service that writes into the folder as "StatService" on the port.</summary>
    public static StatServiceHost Start(int port, string folder)
    {
      Hashtable properties = new Hashtable();
      properties["name"] = "StatService" + port;
      properties["port"] = port;
      ChannelServices.RegisterChannel(new TcpChannel(properties, null, null), false);
      StatServiceHost service = new StatServiceHost(folder);
      RemotingServices.Marshal(service, "StatService");
      return service;
    }

    public override object InitializeLifetimeService()
    {
      return null;
    }

    public void Write(StatRecord record)
    {
      string databaseFolder = Path.Combine(folder, record.Database.ToString(CultureInfo.InvariantCulture));
      Directory.CreateDirectory(databaseFolder);
      string file = Path.Combine(databaseFolder, record.Table + ".txt");
      lock (this)
      {
        StringBuilder text = new StringBuilder();
        if (!File.Exists(file))
        {
          for (int i = 0; i < record.Columns.Length; i++)
          {
            StatColumn column = record.Columns[i];
            text.Append(i > 0 ? "\t" : "").Append(column.Name).Append(':').Append(column.Type);
            if (column.Size > 0)
            {
              text.Append('(').Append(column.Size).Append(')');
            }
          }
          text.AppendLine();
        }
        for (int i = 0; i < record.Columns.Length; i++)
        {
          object value = record.Columns[i].Value;
          string cell = value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : Convert.ToString(value);
          text.Append(i > 0 ? "\t" : "").Append((cell ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' '));
        }
        text.AppendLine();
        File.AppendAllText(file, text.ToString());
      }
    }
  }
}
