using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using DrabeTix.Link.EC.Connectors.Dispatch;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Extension.Capture;
using Nordaza.Scan.ScanProcessing;
using Xunit;
using XImaging;

namespace Enterprise.Tests
{
	public class CaptureExportTests
	{
		/// <summary>
		/// The scan host's export run (StartBlock, ArchiveDocument per document, EndBlock) through
		/// the capture export's COM interface, in client/server mode: the batch goes through the
		/// import link to the capture server stand-in, started as its own program, under the
		/// server's profile.
		/// </summary>
		[Fact]
		public void BatchIsTransferredToTheCaptureServersProfile()
		{
			NormDesignerTests.EnsureDisplay();
			string dir = TestFiles.NewFolder();
			string serverFolder = Path.Combine(dir, "server");
			new ProfileStore(serverFolder).Store("Invoices", new byte[0], "Invoices", "", "", Environment.MachineName, Environment.UserName);
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			ProcessStartInfo start = new ProcessStartInfo("mono", "CaptureServer.exe " + port + " " + serverFolder)
			{
				WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
			};
			using (Process server = Process.Start(start))
			using (PersistentStock stock = new PersistentStock())
			{
				try
				{
					Assert.StartsWith("profile service on", server.StandardOutput.ReadLine());
					string storage = Path.Combine(dir, "stock");
					stock.OpenDirectory(ref storage, true);
					using (new StockWriteLock(stock))
					{
						IComStockFactory factory = new ComStockFactory();
						IDocument document = stock.Stock.DocumentCreateAndAppend();
						document.Group = "Invoice";
						for (int i = 0; i < 2; i++)
						{
							IAttrImage image = factory.CreateAttrImage(stock);
							document.PageCreateAndAppend().Image = image;
							using (Bitmap bitmap = new Bitmap(300, 100))
							{
								bitmap.SetResolution(200, 200);
								image.Data = new XImage(bitmap);
							}
						}
					}
					IExportCaptureConfig export = new ExportCaptureConfigClientServer();
					export.ServerProtocol = "netTcp";
					export.ConnectionString = "127.0.0.1:" + port + ":Unknown";
					IndexingValues values = new IndexingValues { { "InvoiceNumber", "4711" } };
					// a profile the server does not have stops the export before anything is written
					Assert.NotEqual(0, export.StartBlock(values));
					Assert.Contains("has no profile", export.ErrorDescription);

					export.ConnectionString = "127.0.0.1:" + port + ":Invoices";
					Assert.Equal(0, export.StartBlock(values));
					using (new StockReadLock(stock))
						foreach (IDocument document in stock.Stock.Documents)
						{
							IntPtr kb;
							Assert.Equal(0, export.ArchiveDocument(document, values, out kb));
						}
					Assert.Equal(0, export.EndBlock());

					string job = Path.Combine(serverFolder, "jobs", "Invoices", "1");
					XmlDocument pool = new XmlDocument();
					pool.Load(Path.Combine(job, "job.data"));
					XmlNodeList images = pool.SelectNodes("//Invoice//image");
					Assert.Equal(2, images.Count);
					foreach (XmlElement image in images)
						Assert.True(File.Exists(Path.Combine(job, image.GetAttribute("href"))));
					Assert.Equal("4711", pool.SelectSingleNode("//Invoice//InvoiceNumber").InnerText);
				}
				finally
				{
					server.StandardInput.Close();
					server.WaitForExit(5000);
				}
			}
		}

		/// <summary>The scan host's indexing values: string fields of the batch.</summary>
		private class IndexingValues : Dictionary<string, string>, IIndexingValues
		{
			public string[] FieldIDs { get { return new List<string>(Keys).ToArray(); } }
			public bool HasGlobalFields { get { return Count > 0; } }
			public bool HasDocumentFields { get { return false; } }
			public int GetCount(string fieldID) { return 1; }
			public string GetTypeName(string fieldID) { return "String"; }
			public EIndexingValueType[] GetGlobalUsedValueTypes() { return Count > 0 ? new[] { EIndexingValueType.EIVTString } : new EIndexingValueType[0]; }
			public EIndexingValueType[] GetDocumentUsedValueTypes() { return new EIndexingValueType[0]; }
			public IIndexingValues GetCopy() { IndexingValues copy = new IndexingValues(); foreach (KeyValuePair<string, string> each in this) copy.Add(each.Key, each.Value); return copy; }
			public void GetValue(string fieldID, out string fieldValue, out EIndexingValueType fieldType) { fieldValue = this[fieldID]; fieldType = EIndexingValueType.EIVTString; }
			public void GetValue(string fieldID, int fieldIndex, out string fieldValue, out EIndexingValueType fieldType) { GetValue(fieldID, out fieldValue, out fieldType); }
			public void GetValueFromDocument(string fieldID, IDocument document, out string fieldValue, out EIndexingValueType fieldType) { GetValue(fieldID, out fieldValue, out fieldType); }
			public void GetValueFromDocument(string fieldID, int fieldIndex, IDocument document, out string fieldValue, out EIndexingValueType fieldType) { GetValue(fieldID, out fieldValue, out fieldType); }
			public void GetCurrentCultureValue(string fieldID, IDocument document, out string fieldValue, out EIndexingValueType fieldType) { GetValue(fieldID, out fieldValue, out fieldType); }
			public void GetRealValue(string fieldID, out object fieldValue, out EIndexingValueType fieldType, out int fieldownerType) { fieldValue = this[fieldID]; fieldType = EIndexingValueType.EIVTString; fieldownerType = 0; }
			public void SetValue(string fieldID, object fieldValue, EIndexingValueType fieldType) { this[fieldID] = Convert.ToString(fieldValue); }
			public void RemoveField(string fieldID) { Remove(fieldID); }
		}
	}
}
