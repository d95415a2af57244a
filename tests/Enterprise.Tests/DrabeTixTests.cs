using System;
using System.IO;
using System.Reflection;
using DrabeTix.Diagnostics;
using DrabeTix.Diagnostics.Tracing;
using Xunit;

namespace Enterprise.Tests
{
	public class DrabeTixTests
	{
		[Fact]
		public void CommandLineArgumentsReadsSwitchesValuesAndFiles()
		{
			// The class parses the process's own command line once; the same parse is run here on
			// a command line of a program of the suite.
			typeof(CommandLineArguments).GetMethod("Parse", BindingFlags.Static | BindingFlags.NonPublic)
				.Invoke(null, new object[] { new[] { "Server.exe", "-?", "/xtest", "-proxyUrl=http://host:81/a=b", "--Impl:'Some Impl'", "/outFile", "log.txt", "data.xml", "/xtest=again" } });

			Assert.Equal("true", CommandLineArguments.Parameters["?"]);
			Assert.Equal("true", CommandLineArguments.Parameters["xtest"]);
			Assert.Equal("http://host:81/a=b", CommandLineArguments.Parameters["proxyUrl"]);
			Assert.Equal("Some Impl", CommandLineArguments.Parameters["impl"]);
			Assert.Equal("log.txt", CommandLineArguments.Parameters["outfile"]);
			Assert.True(CommandLineArguments.Files.Contains("data.xml"));
			Assert.False(CommandLineArguments.Files.Contains("log.txt"));
		}

		[Fact]
		public void CommandLineArgumentsKeepsAPathWithADriveAsFileOrValue()
		{
			typeof(CommandLineArguments).GetMethod("Parse", BindingFlags.Static | BindingFlags.NonPublic)
				.Invoke(null, new object[] { new[] { "Server.exe", @"C:\scans\in.xml", "/log", @"D:\logs\run.txt" } });

			Assert.True(CommandLineArguments.Files.Contains(@"C:\scans\in.xml"));
			Assert.Equal(@"D:\logs\run.txt", CommandLineArguments.Parameters["log"]);
		}

		[Fact]
		public void ConsoleListenerLeavesTheConsoleOpenWhenClosed()
		{
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				ConsoleTraceListener listener = new ConsoleTraceListener();
				listener.WriteLine("traced");
				listener.Close();
				Console.Out.WriteLine("printed after");
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.Contains("traced", output.ToString());
			Assert.Contains("printed after", output.ToString());
		}

		[Fact]
		public void FileListenerWritesAtTheConfiguredLevelAndNotBelow()
		{
			string dir = TestFiles.NewFolder();
			string log = Path.Combine(dir, "trace.log");
			string config = Path.Combine(dir, "test.traceconfig");
			File.WriteAllText(config,
				"<trace>" +
				"  <listener name=\"testfile\" type=\"DrabeTix.Diagnostics.Tracing.FileTraceListener, DrabeTix\">" +
				"    <File value=\"" + log + "\"/><ImmediateFlush value=\"true\"/><WriteHeader value=\"false\"/>" +
				"  </listener>" +
				"  <category name=\"Enterprise.Tests.Levels\" additivity=\"false\">" +
				"    <level value=\"warning\"/><listener-ref ref=\"testfile\"/>" +
				"  </category>" +
				"</trace>");

			Assert.True(TraceConfigurator.Configure(new FileInfo(config)));
			ITrace tracer = TraceManager.GetTracer("Enterprise.Tests.Levels");
			tracer.WriteInfo("info below the level");
			tracer.WriteWarning("warning at the level");
			tracer.WriteError("error above the level");
			TraceManager.Shutdown();

			string written = File.ReadAllText(log);
			Assert.DoesNotContain("info below the level", written);
			Assert.Contains("Warning: ", written);
			Assert.Contains("warning at the level", written);
			Assert.Contains("error above the level", written);
		}

		[Fact]
		public void FilterColumnsDictionaryClonesItsColumns()
		{
			Filter filter = new Filter();
			FilterColumnsDictionary columns = new FilterColumnsDictionary();
			columns["PID"] = filter["PID"];

			FilterColumnsDictionary clone = (FilterColumnsDictionary)columns.Clone();

			Assert.Equal(1, clone.Count);
			Assert.Same(filter["PID"], clone["PID"]);
		}
	}
}
