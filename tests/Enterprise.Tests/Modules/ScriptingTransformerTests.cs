using System.IO;
using DalmeVia.Common;
using DrabeTix.Data.Xml;
using System.Xml;
using DrabeTix.Module.Server;
using DrabeTix.Runtime;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("ProjectManager")]
	public class ScriptingTransformerTests
	{
		// The scripting module of a profile's recognition sitemap runs the profile's script of the
		// name in its settings on the document: the runtime finds the profile by the sitemap's file
		// name through the project manager. The runtime runs in the module server's process: the
		// test host's own netstandard and ValueTuple assemblies, which the script compiler would
		// reference with all others loaded, clash with mscorlib.
		[Fact]
		public void TheModuleRunsTheProfilesScriptOnTheDocument()
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			try
			{
				ProjectDescriptor profile = ProjectManager.Instance.CreateProject(new GenericApplicationStrategy(new CountryDisplayItem("United Kingdom", "en-GB")), "Letters");
				profile.Project.ScriptingManager.GetScript("Indexing").Code = "data.RootNode.Documents[0].Fields.Add(new Field(data, \"Checked\", \"yes\"));";
				profile.Project.Save();
				string sitemap = profile.RecognitionSitemapFileName;
				Directory.CreateDirectory(Path.Combine(profile.HomeDirectory, "Recognition"));
				File.WriteAllText(sitemap,
					"<sitemap><components>" +
					"<component name='Script' src='DrabeTix.Modules.ScriptingTransformer' assembly='DrabeTix.Modules.dll'><settings><ScriptingTransformerSettings><ScriptName>Indexing</ScriptName></ScriptingTransformerSettings></settings></component>" +
					"</components><pipelines><pipeline name='Script' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'><component type='Script'><configure /></component></pipeline></pipelines></sitemap>");
				DataPool pool = new DataPool();
				pool.RootNode.Documents.Add(new Document(pool, "Letter"));

				XmlDocument output = new XmlDocument();
				using (var runtime = new RuntimeProxy())
				{
					output.LoadXml(runtime.Run(sitemap, pool.XmlDocument.OuterXml));
				}
				DataPool result = new DataPool(output);

				Assert.Equal("yes", result.RootNode.Documents["Letter"].Fields["Checked"].Value);
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}

		public class Runtime
		{
			public string Run(string sitemap, string data)
			{
				ProjectManager.InitUserRole = true;
				XmlDocument document = new XmlDocument();
				document.LoadXml(data);
				ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
				try
				{
					return server.Run(sitemap, document).OuterXml;
				}
				finally
				{
					server.Shutdown();
				}
			}
		}

		public class RemoteRuntime : RemoteSynchronizedModule<Runtime>
		{
			public string Run(string sitemap, string data)
			{
				if (synchronizer != null && synchronizer.InvokeRequired)
					return (string)synchronizer.Invoke(new RetArgs2Delegate<string, string, string>(Run), new object[] { sitemap, data });
				return GetInnerModule().Run(sitemap, data);
			}
		}

		private class RuntimeProxy : Proxy<RemoteRuntime>
		{
			public string Run(string sitemap, string data)
			{
				return GetServer().Run(sitemap, data);
			}
		}
	}
}
