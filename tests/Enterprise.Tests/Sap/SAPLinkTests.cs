using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.Base;
using DrabeTix.Runtime.Link;
using DrabeTix.Runtime.Link.Connectors.SAP;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The SAP link against the stand-in SAP system "DEV" (a system file in SAPNCO_SYSTEMS).
	/// </summary>
	public class SAPLinkTests
	{
		static readonly int archivePort = FreePort();
		static readonly string systems = WriteSystem();

		static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		static string WriteSystem()
		{
			// one systems folder for the process: the other SAP tests write theirs into the folder named first
			string dir = Environment.GetEnvironmentVariable("SAPNCO_SYSTEMS") ?? TestFiles.NewFolder();
			string document = "http://localhost:" + archivePort + "/archive/?get&amp;pVersion=0045&amp;contRep=A1&amp;docId=D1";
			File.WriteAllText(Path.Combine(dir, "DEV.xml"),
@"<system user='CAPTURE' password='secret' client='100'>
  <function name='RFC_FUNCTION_SEARCH'><parameter name='FUNCNAME'/></function>
  <function name='/OTX/PF01_IF_GET_ALL_WITH_CNT'>
    <parameter name='PI_IDF'/>
    <result field='PE_RC' value='0'/>
    <table name='T_CONFIG_LIST' when='PI_IDF='/>
    <table name='PT_APPLDOCS' when='PI_IDF='/>
    <table name='T_CONFIG_LIST' when='PI_IDF=X'><row APPL_NAME='INVOICES' VERSION='3' DESCRIPTION='Incoming invoices'/></table>
    <table name='PT_APPLDOCS' when='PI_IDF=X'><row APPL_NAME='INVOICES' DOC_CNT='4'/><row APPL_NAME='INVOICES' DOC_CNT='2'/></table>
  </function>
  <function name='/OTX/PF01_IF_GET_NEW_DOC_LIST'>
    <parameter name='PI_MAXSIZE'/>
    <result field='PE_RC' value='0'/>
    <table name='T_JOB_QUERY' fields='AR_OBJECT'/>
    <table name='RETURN'/>
    <table name='T_JOB_METADATA' fields='DOCID,EXTFIELD,EXTVALUE'/>
    <table name='T_JOB_LIST' fields='DOCID,RETRY_NO,IMAGE_URL,IMAGE_DOCTYPE,DOC_URL,DOC_DOCTYPE'>
      <row DOCID='D1' RETRY_NO='0' IMAGE_URL='" + document + @"' IMAGE_DOCTYPE='PNG' DOC_URL='' DOC_DOCTYPE=''/>
    </table>
  </function>
  <function name='/OTX/PF01_IF_OCR_DATA_UPDATE_N'>
    <parameter name='CALL_POINT'/>
    <result field='PE_RC' value='0'/>
    <table name='T_RESULTITEM' type='/OTX/PF01_S_RESULTDATA_ROW_N'/>
  </function>
  <structure name='/OTX/PF01_S_RESULTDATA_ROW_N' fields='DOCID,DOCPART,EXTFIELD,EXTINDEX,EXTVALUE'/>
</system>");
			Environment.SetEnvironmentVariable("SAPNCO_SYSTEMS", dir);
			File.WriteAllText(Path.Combine(dir, "saplogon.ini"), "[Description]\nItem1=DEV System\n[Server]\nItem1=DEV\n[Database]\nItem1=00\n");
			Environment.SetEnvironmentVariable("SAPLOGON_INI_FILE", Path.Combine(dir, "saplogon.ini"));
			return dir;
		}

		internal static SAPLinkConfiguration Configuration(string password)
		{
			Assert.NotNull(systems);
			SAPLinkConfiguration config = new SAPLinkConfiguration();
			config.DestinationKey = Guid.NewGuid().ToString();
			config.ConnectionString = "ASHOST=DEV SYSNR=00 CLIENT=100 USER=CAPTURE PASSWD=" + password;
			return config;
		}

		[Fact]
		public void LogonChecksTheUserAndCallsListTheApplicationsOfTheSystem()
		{
			Exception refused = Assert.ThrowsAny<Exception>(() => new SAPLink(Configuration("wrong")));
			Assert.Contains("password", refused.ToString());

			ProjectLink link = new ProjectLink(new LinkConfiguration(Configuration("secret")));
			ApplicationInfo application = link.GetApplicationVersions().Single();
			Assert.Equal("INVOICES", application.ApplicationName);
			Assert.Equal(6, application.ApplicationDocCount);
		}

		[Fact]
		public void TheCheckLogsOnToTheSystemOfTheLogonListAndKeepsThePasswordEncrypted()
		{
			Assert.NotNull(systems);
			// the logon list is read once a process: another test may have read it before this class wrote it
			typeof(SAPLogonINI).GetField("sli", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			SAPLinkConfiguration config = new SAPLinkConfiguration();
			config.SystemName = "DEV System";
			config.ConnectionString = "CLIENT=100 USER=CAPTURE PASSWD=secret";
			config.Check();
			Assert.Contains("ASHOST=\u007FDEV\u007F", config.ConnectionString);
			Assert.DoesNotContain("secret", config.ConnectionString);
			Assert.Contains("PASSWD=\u007Fsecret\u007F", config.ConnectionStringEnc);

			config.ConnectionString = "CLIENT=100 USER=CAPTURE PASSWD=wrong";
			Assert.ThrowsAny<Exception>(() => config.Check());
		}

		[Fact]
		public void AConnectionStringWithAnUnclosedQuoteIsReadToItsEnd()
		{
			System.Threading.Tasks.Task<int> read =
				System.Threading.Tasks.Task.Run(() => SAPLogonINI.convertConnectionString("PASSWD=\"secret").Count);
			Assert.True(read.Wait(10000), "reading the connection string does not end");
		}

		[Fact]
		public void AnArchiveThatRefusesTheFirstUploadGetsTheWholeDocumentWithTheSecond()
		{
			int port = FreePort();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://localhost:" + port + "/archive/");
			listener.Start();
			byte[] stored = null;
			Thread server = new Thread(() =>
			{
				for (int i = 0; i < 2; i++)
				{
					HttpListenerContext context = listener.GetContext();
					MemoryStream body = new MemoryStream();
					context.Request.InputStream.CopyTo(body);
					stored = body.ToArray();
					context.Response.StatusCode = i == 0 ? 500 : 201;
					context.Response.Close();
				}
				listener.Stop();
			});
			server.Start();

			byte[] document = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 invoice");
			new SAPArchive().CreateDocument(new Uri("http://localhost:" + port + "/archive/?create&pVersion=0045&contRep=A1&docId=D2"),
				new MemoryStream(document), "application/pdf");
			Assert.True(server.Join(10000), "the archive got one upload only");
			Assert.Equal(document, stored);
		}

		/// <summary>
		/// The archive's content server for one document: "?info" answers its length, "?get" its bytes.
		/// </summary>
		static Thread ServeArchive(byte[] image)
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://localhost:" + archivePort + "/archive/");
			listener.Start();
			Thread server = new Thread(() =>
			{
				for (int i = 0; i < 2; i++)
				{
					HttpListenerContext context = listener.GetContext();
					byte[] body = context.Request.Url.Query.StartsWith("?info")
						? System.Text.Encoding.ASCII.GetBytes("X-Content-Length: " + image.Length + "\r\n")
						: image;
					context.Response.ContentType = context.Request.Url.Query.StartsWith("?info") ? "text/plain" : "image/png";
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
				listener.Stop();
			});
			server.Start();
			return server;
		}

		[Fact]
		public void ADocumentGoesFromSAPThroughItsDataPoolAndItsResultsBackToSAP()
		{
			MemoryStream png = new MemoryStream();
			using (Bitmap page = new Bitmap(40, 20))
				page.Save(png, System.Drawing.Imaging.ImageFormat.Png);
			Thread archive = ServeArchive(png.ToArray());

			ExtractionLink link = new ExtractionLink(new LinkConfiguration(Configuration("secret")));
			IExtractionActivity activity = link.GetActivities(new[] { "INVOICE" }, 10).Single();
			Assert.Equal("D1", activity.DocumentId);
			Assert.Equal(png.Length, activity.DataPool.RootNode.Resources[0].BinaryData.Length);
			Assert.True(archive.Join(10000));

			// The pool travels as a file; its annotations lead back to the activity.
			MemoryStream saved = new MemoryStream();
			activity.DataPool.Save(saved);
			saved.Position = 0;
			DataPool received = new DataPool();
			received.Load(saved);
			IExtractionActivity back = ExtractionLink.DeserializeFromDataPool(received, SecurityProtocolType.Tls12);
			ResultField[] results = { new ResultField(DocumentPart.Header, "INVOICE_NUMBER", "4711", DataState.Ok, null) };
			back.ReturnResult(results, null, null, null);
			Exception again = Assert.ThrowsAny<Exception>(() => back.ReturnResult(results, null, null, null));
			Assert.Contains("already been terminated by a previous call to method ReturnResult", again.Message);

			XmlDocument system = new XmlDocument();
			system.Load(Path.Combine(systems, "DEV.xml"));
			XmlElement call = (XmlElement)system.SelectSingleNode("//function[@name='/OTX/PF01_IF_OCR_DATA_UPDATE_N']/call");
			Assert.Equal("EX", call.GetAttribute("CALL_POINT"));
			XmlElement row = (XmlElement)call.SelectSingleNode("table[@name='T_RESULTITEM']/row");
			Assert.Equal("D1", row.GetAttribute("DOCID"));
			Assert.Equal("4711", row.GetAttribute("EXTVALUE"));
		}
	}
}
