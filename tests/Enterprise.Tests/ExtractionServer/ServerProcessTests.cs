using System;
using System.Diagnostics;
using System.IO;
using DrabeTix.Extraction.Server;
using DrabeTix.Module.Server;
using Xunit;

namespace Enterprise.Tests
{
	public class ServerProcessTests
	{
		[Fact]
		public void ExtractionProxyStartsTheServerProcessAndItsExtractorOpensTheProject()
		{
			// The proxy starts DrabeTixExtractionServer.exe beside its assembly with the parent's
			// process id and its own URL, waits for the server's ready call and sends the project
			// and the extraction over remoting; the extractor there hands the project to the
			// kernel, whose stand-in has no project engine.
			string dir = TestFiles.NewFolder();
			string project = Path.Combine(dir, "invoice.ddd");
			File.WriteAllText(project, "project");
			using (var proxy = new ExtractionProxy())
			{
				proxy.Retries = 0;
				proxy.Project = project;
				var ex = Assert.ThrowsAny<Exception>(() => proxy.Extract(Path.Combine(dir, "page.tif"), 0));
				Assert.Contains("Open extraction project " + project + " failed", ex.Message);
				Assert.Contains("no project engine", ex.Message);
			}
		}

		[Fact]
		public void ModuleProxyRunsTheModuleInTheServerProcessOnItsMainThread()
		{
			using (var proxy = new CounterProxy())
			{
				Assert.StartsWith("1:INVOICE ", proxy.Add("invoice", true));
				string second = proxy.Add("page", false);
				Assert.Equal("2:page", second.Substring(0, second.IndexOf(' ')));
				Assert.NotEqual(Process.GetCurrentProcess().Id.ToString(), second.Split(' ')[1]);
				Assert.Equal("True", second.Split(' ')[2]);
			}
		}

		public class Counter
		{
			private int count;

			public string Add(string text, bool upper)
			{
				count++;
				return count + ":" + (upper ? text.ToUpperInvariant() : text);
			}
		}

		public class RemoteCounter : RemoteSynchronizedModule<Counter>
		{
			private readonly System.Threading.Thread mainThread = System.Threading.Thread.CurrentThread;

			public string Add(string text, bool upper)
			{
				if (synchronizer != null && synchronizer.InvokeRequired)
					return (string)synchronizer.Invoke(new RetArgs2Delegate<string, string, bool>(Add), new object[] { text, upper });
				return GetInnerModule().Add(text, upper) + " " + Process.GetCurrentProcess().Id + " " + (System.Threading.Thread.CurrentThread == mainThread);
			}
		}

		private class CounterProxy : Proxy<RemoteCounter>
		{
			public string Add(string text, bool upper)
			{
				return GetServer().Add(text, upper);
			}
		}
	}
}
