/*
 * Starts the local HTTP remoting server once per process. It finds a free loopback port and
 * publishes it through the shared memory-mapped file for ClientRemoting.GetUrl. It then registers
 * the SC2SAP type as a singleton under Params.Url.
 */
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels;
using Microsoft.Win32;
using System.Collections;
using System.Diagnostics;
using System.Runtime.Remoting;
using Nordaza.Scan.App;




namespace Nordaza.Scan.Extension.SC2SAP
{
	/// <summary>
	/// ServerRemoting.
	/// </summary>
	public class ServerRemoting
	{
		private static bool s_intialized = false;

		public void Initialize()
		{
			if (!s_intialized)
			{
				// listen on first available port within range
				int firstPort = Params.BasePort;
				// The range is inclusive, so 501 ports are tried; with the default base 11989 that
				// is 11989 to 12489, stopping at the first that registers.
				int finalPort = firstPort + 500;
				int port = firstPort;
				bool port_registered = false;

                // First get the port from LivelinkScan.exe so that it can be skipped if used.
                int LLS_port = LivelinkScan.RemotingParams.BasePort;

				for(port=firstPort;port<=finalPort;++port)
				{
					try
					{
                        // The LivelinkScan base port is skipped so the two applications do not
                        // take the same port.
                        if (port == LLS_port)
                        {
                            Trace.WriteLine("OAWD: Skip port " + port.ToString() + " reserved for LivelinkScan.exe", "6.LOGSEV");
                            continue;
                        }
                        IDictionary channelProperties = new Hashtable();
                        channelProperties["port"] = port;
                        channelProperties["bindTo"] = "127.0.0.1";
 						ChannelServices.RegisterChannel(
                            new HttpChannel(channelProperties, null, null), false);
                        port_registered = true;
                    }
					catch(System.Exception e)
					{
						Trace.WriteLine("OAWD: Skip port " + port.ToString() + ". " + e.Message, "6.LOGSEV");
						continue;
					}
					break;
				}
				if( ! port_registered )
				{
					string notice_text = "No accessible port for OAWD found in range " + firstPort + " to " + finalPort + ".";
					Trace.WriteLine(notice_text, "2.LOGSEV");
                }
                else
                {
					Trace.WriteLine("OAWD: use port " + port.ToString(), "4.LOGSEV");

                    // Remember the port used ...
                    try
                    {
                        // A failed write is only logged; the service is still registered, but
                        // clients reading the port may not find it.
                        SC2SAPSessionMemoryMappedFile.WritePort(port);
                    }
                    catch (System.Exception e)
                    {
                        Trace.WriteLine("Exception writing OAWD port info. " + e.Message, "2.LOGSEV");
                    }							
					
					RemotingConfiguration.RegisterWellKnownServiceType(
						typeof(Nordaza.Scan.Extension.SC2SAP.SC2SAP), 
						Nordaza.Scan.Extension.SC2SAP.Params.Url,
						WellKnownObjectMode.Singleton);
				}
			}
			// Set even when no port was found, so later calls do nothing and never retry.
			s_intialized = true;
		}
	}
}
