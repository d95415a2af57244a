// Stand-in for the capture server's profile and import services (not in this source):
// CaptureServer.exe [port 19284] [folder] publishes the profile store (ProfileStore.cs) and the
// import store (ImportStore.cs) by .NET remoting on 127.0.0.1 at tcp://127.0.0.1:port/ESProfiles
// and .../Import, until Enter or the end of input.
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using DrabeTix.Link.EC.Connectors.Dispatch;

namespace CaptureServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 19284;
            string folder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "CaptureServerProfiles");
            Start(port, folder);
            Console.WriteLine("profile service on tcp://127.0.0.1:{0}/{1}, import service on .../{2}, folder {3}", port, ProfileStore.ObjectUri, ImportStore.ObjectUri, folder);
            Console.In.ReadLine();
            return 0;
        }

        public static void Start(int port, string folder)
        {
            IDictionary properties = new Hashtable();
            properties["port"] = port;
            properties["bindTo"] = "127.0.0.1";
            properties["name"] = "CaptureServer" + port;
            ChannelServices.RegisterChannel(new TcpServerChannel(properties, null), false);
            ProfileStore profiles = new ProfileStore(folder);
            RemotingServices.Marshal(profiles, ProfileStore.ObjectUri);
            RemotingServices.Marshal(new ImportStore(folder, profiles), ImportStore.ObjectUri);
        }
    }
}
