using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Nordaza.Clients.Measures;
using Xunit;

namespace Enterprise.Tests
{
	public class CommonLibraryTests
	{
		[Fact]
		public void TraceLinesGetTimeUserAndSeverity()
		{
			string id = Guid.NewGuid().ToString();
			CCTraceListener listener = new CCTraceListener();
			Trace.Listeners.Add(listener);
			try
			{
				Trace.WriteLine("scan started " + id, "4.LOGSEV");
			}
			finally
			{
				Trace.Listeners.Remove(listener);
			}
			string line = File.ReadAllLines(listener.FileName).First(l => l.Contains(id));
			Assert.Contains(" " + Environment.UserName + " " + Process.GetCurrentProcess().Id + " 4.LOGSEV scan started ", line);
		}

		[Fact]
		public void SecureStringRoundTripClearsTheInput()
		{
			char[] input = "secret".ToCharArray();
			var secure = SecureStringHelper.CreateSecureString(input);
			Assert.All(input, c => Assert.Equal('\0', c));
			Assert.Equal("secret", new string(SecureStringHelper.ReadSecureString(secure)));
		}
	}

	public class MeasuresTests
	{
		[Fact]
		public void ConverterFollowsTheStoredUnit()
		{
			const string key = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Clients";
			using (RegistryKey settings = Registry.CurrentUser.CreateSubKey(key))
			{
				object before = settings.GetValue("Measurement");
				settings.SetValue("Measurement", 2);
				try
				{
					MeasureConverter inches = new MeasureConverter();
					Assert.Equal(MeasureTypes.US, inches.Type);
					Assert.Equal("Inches", inches.Name);
					Assert.Equal((1.5).ToString("F2"), inches.LoMetric2Text(381));
					settings.SetValue("Measurement", 1);
					MeasureConverter metric = new MeasureConverter();
					Assert.Equal("mm", metric.UnitsName);
					Assert.Equal(25, metric.Measure2LoMetricExt(2.46));
				}
				finally
				{
					if (before == null) settings.DeleteValue("Measurement");
					else settings.SetValue("Measurement", before);
				}
			}
		}
	}

	public class SapExtensionConfigTests
	{
		[Fact]
		public void SettingsAreSavedAndReadBackWithFallbackToTheMachineNode()
		{
			string root = @"Software\Enterprise.Tests\" + Guid.NewGuid().ToString("N");
			IConfigNode hklmHklm = new RegistryConfigNode(RegistryRoot.HKLM, root + @"\HKLM");
			IConfigNode hkcuHklm = new RegistryConfigNode(RegistryRoot.HKLM, root + @"\HKCU_HKLM");
			IConfigNode hkcuHkcu = new RegistryConfigNode(RegistryRoot.HKLM, root + @"\HKCU_HKCU");
			try
			{
				var machine = new Nordaza.Scan.Extension.SAPExtension.Config(hklmHklm, hklmHklm, hkcuHkcu);
				machine.ApplicationServer = "sap-machine";
				machine.ConnectionTypeTraditional = false;
				machine.Serialize();

				// the user-level node is still empty: the machine node is read instead
				var first = new Nordaza.Scan.Extension.SAPExtension.Config(hklmHklm, hkcuHklm, hkcuHkcu);
				Assert.Equal("sap-machine", first.ApplicationServer);
				Assert.False(first.ConnectionTypeTraditional);

				first.ApplicationServer = "sap-user";
				first.User = "alice";
				first.Serialize();
				var again = new Nordaza.Scan.Extension.SAPExtension.Config(hklmHklm, hkcuHklm, hkcuHkcu);
				Assert.Equal("sap-user", again.ApplicationServer);
				Assert.Equal("alice", again.User);
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(root, false);
			}
		}
	}

	public class LogonControlTests
	{
		// Stand-in for the user management server: answers the SOAP authenticate call on this
		// machine with the user name and a token when the password is right.
		static string Serve(HttpListener listener)
		{
			HttpListenerContext context = listener.GetContext();
			string request = new StreamReader(context.Request.InputStream).ReadToEnd();
			string items = request.Contains(">pw1<") ? "<item xsi:type=\"xsd:string\">alice</item><item xsi:type=\"xsd:string\">TOKEN-1</item>" : "";
			string response = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:soapenc=\"http://schemas.xmlsoap.org/soap/encoding/\" " +
				"xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" soap:encodingStyle=\"http://schemas.xmlsoap.org/soap/encoding/\">" +
				"<soap:Body><ns:authenticateResponse xmlns:ns=\"urn:ServiceInterfaceAuthentication\"><result xsi:type=\"soapenc:Array\" soapenc:arrayType=\"xsd:string[]\">" + items +
				"</result></ns:authenticateResponse></soap:Body></soap:Envelope>";
			byte[] body = Encoding.UTF8.GetBytes(response);
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
			return request;
		}

		[Fact]
		public void SilentLogonAuthenticatesAndKeepsTheToken()
		{
			int port = 18000 + new Random().Next(2000);
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/ums/");
			listener.Start();
			try
			{
				var logon = new Nordaza.Clients.LogonControl.LogonControl { Server = "127.0.0.1", Port = port, Domain = "scan", UserName = "alice", Password = "pw1" };
				string request = null;
				Thread server = new Thread(() => request = Serve(listener));
				server.Start();
				Assert.True(logon.SilentLogon());
				server.Join();
				Assert.Equal("TOKEN-1", logon.Token);
				Assert.Equal("default", logon.Clientele);
				Assert.Contains("alice", request);

				logon.Password = "wrong";
				server = new Thread(() => Serve(listener));
				server.Start();
				Assert.False(logon.SilentLogon());
				server.Join();
			}
			finally
			{
				listener.Close();
			}
		}

		[Fact]
		public void SilentLogonWithoutDomainDoesNotCallTheServer()
		{
			var logon = new Nordaza.Clients.LogonControl.LogonControl { Server = "127.0.0.1", Port = 1 };
			Assert.False(logon.SilentLogon());
		}
	}

	public class LivelinkScanTests
	{
		[Fact]
		public void AnEmptyLaunchFileIsRejected()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "job.lsf");
			File.WriteAllText(file, "");
			Exception error = Assert.ThrowsAny<Exception>(() => new LivelinkScan.Launcher().ExecuteXML(file));
			Assert.Equal("The launch file is empty.", error.Message);
		}

		[Fact]
		public void ABasicLogOnHandsOnThePasswordWithItsColons()
		{
			var receiver = new LivelinkScan.Receiver();
			string password = null;
			receiver.ExecuteEventHandler += (LivelinkScan.ExecuteEventArgs e, ref IntPtr handle) => password = new string(SecureStringHelper.ReadSecureString(e.httpPassword));
			string auth = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("jdoe:pa:ss"));
			receiver.ExecuteHTTP("127.0.0.1", 80, "/livelink/livelink.exe", "", "", 2000, -2000, "", auth, new LivelinkScan.Attributes());
			Assert.Equal("pa:ss", password);
		}
	}
}
