using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DrabeTix.Diagnostics.Tracing;
using InvoiceCaptureCenter.SLD;
using Microsoft.Win32;
using Xunit;

namespace Enterprise.Tests
{
	public class SLDServiceTests
	{
		const string IccKey = @"SOFTWARE\AlraVia\Invoice Capture Center\5.2";

		[Fact]
		public void ServiceStartedWithXTakesItsConfigurationAndSendsTheInstallationsDataToTheSLDHost()
		{
			// An installation as its setup leaves it in the registry.
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(IccKey))
			{
				key.SetValue("PPMS_ProductName", "Invoice Capture Center");
				key.SetValue("PPMS_ProductNumber", "4711");
				key.SetValue("PPMS_MainInstance", "ICC");
				key.SetValue("PPMS_ComponentVersionName_ValidationClient", "Validation Client");
				key.SetValue("PPMS_ComponentVersionID_ValidationClient", "12");
				key.SetValue("Version", "5.2.0.1");
				key.SetValue("InstallDir", "/opt/icc");
			}
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			var sld = new HttpListener();
			sld.Prefixes.Add("http://127.0.0.1:" + port + "/sld/");
			sld.AuthenticationSchemes = AuthenticationSchemes.Basic;
			sld.Start();
			// The SLD host answers while the remote Collect call still waits for its response.
			Task<string[]> received = sld.GetContextAsync().ContinueWith(t =>
			{
				HttpListenerRequest request = t.Result.Request;
				string body = new StreamReader(request.InputStream).ReadToEnd();
				t.Result.Response.Close();
				return new[] { request.HttpMethod, request.Headers["dsxmlversion"], ((HttpListenerBasicIdentity)t.Result.User.Identity).Name, body };
			});

			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InvoiceCaptureCenter.SLD.exe");
			var start = new ProcessStartInfo("mono", "\"" + exe + "\" /x") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			using (Process service = Process.Start(start))
			{
				try
				{
					Assert.Equal("Business Center Capture - SLD Data Supplier.", service.StandardOutput.ReadLine());
					TrustedChannels.RegisterTcpChannel(0);
					var remote = (ISLDService)Activator.GetObject(typeof(ISLDService), "tcp://127.0.0.1:23088/Service");
					remote.SLDConfigurationData = new SLDConfigurationData { SLDHost = "127.0.0.1", Port = port.ToString(), User = "sld", Password = "pw" };
					Assert.Equal(port.ToString(), remote.SLDConfigurationData.Port);

					remote.Collect(remote.SLDConfigurationData);

					Assert.True(received.Wait(30000));
					Assert.Equal("POST", received.Result[0]);
					Assert.Equal("2.0", received.Result[1]);
					Assert.Equal("sld", received.Result[2]);
					string body = received.Result[3];
					Assert.Contains("Id=\"4711\"", body);
					Assert.Contains("<Component Name=\"Validation Client\" Version=\"5.2.0.1\" Id=\"12\"", body);
					Assert.Contains("ComputerName=\"" + Environment.MachineName + "\"", body);
				}
				finally
				{
					service.StandardInput.WriteLine();
					service.WaitForExit(20000);
					sld.Close();
					Registry.LocalMachine.DeleteSubKeyTree(IccKey);
					Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "AlraVia", "Invoice Capture Center", "5.2", "SLD"), true);
				}
			}
		}

		[Fact]
		public void ServiceStartedWithXSendsAgainAfterItsIntervalWhenASendFails()
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(IccKey))
			{
				key.SetValue("PPMS_ProductNumber", "4711");
				key.SetValue("Version", "5.2.0.1");
			}
			int port = ScanAppTests.FreePort();
			var sld = new HttpListener();
			sld.Prefixes.Add("http://127.0.0.1:" + port + "/sld/");
			sld.Start();
			// The SLD host refuses the first send; the next one comes when the timer fires again.
			Task<HttpListenerContext> second = sld.GetContextAsync().ContinueWith(t =>
			{
				t.Result.Response.StatusCode = 500;
				t.Result.Response.Close();
				return sld.GetContext();
			});
			// a copy of the service program whose interval is a second; its libraries come from the test folder
			string exe = Path.Combine(TestFiles.NewFolder(), "InvoiceCaptureCenter.SLD.exe");
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InvoiceCaptureCenter.SLD.exe"), exe);
			File.WriteAllText(exe + ".config", "<configuration><configSections><sectionGroup name=\"applicationSettings\" type=\"System.Configuration.ApplicationSettingsGroup, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\">"
				+ "<section name=\"InvoiceCaptureCenter.SLD.Properties.Settings\" type=\"System.Configuration.ClientSettingsSection, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" /></sectionGroup></configSections>"
				+ "<applicationSettings><InvoiceCaptureCenter.SLD.Properties.Settings><setting name=\"Interval\" serializeAs=\"String\"><value>00:00:01</value></setting>"
				+ "</InvoiceCaptureCenter.SLD.Properties.Settings></applicationSettings></configuration>");

			var start = new ProcessStartInfo("mono", "\"" + exe + "\" /x") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			start.EnvironmentVariables["MONO_PATH"] = AppDomain.CurrentDomain.BaseDirectory;
			using (Process service = Process.Start(start))
			{
				try
				{
					Assert.Equal("Business Center Capture - SLD Data Supplier.", service.StandardOutput.ReadLine());
					TrustedChannels.RegisterTcpChannel(0);
					var remote = (ISLDService)Activator.GetObject(typeof(ISLDService), "tcp://127.0.0.1:23088/Service");
					remote.SLDConfigurationData = new SLDConfigurationData { SLDHost = "127.0.0.1", Port = port.ToString(), User = "sld", Password = "pw" };

					// The timer first fires a minute after the start.
					Assert.True(second.Wait(90000));
					Assert.Equal("POST", second.Result.Request.HttpMethod);
					second.Result.Response.Close();
				}
				finally
				{
					service.StandardInput.WriteLine();
					service.WaitForExit(20000);
					sld.Close();
					Registry.LocalMachine.DeleteSubKeyTree(IccKey);
					Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "AlraVia", "Invoice Capture Center", "5.2", "SLD"), true);
				}
			}
		}
	}
}
