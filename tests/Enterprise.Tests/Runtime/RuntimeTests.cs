using System.IO;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using Xunit;

namespace Enterprise.Tests
{
	public class RuntimeTests
	{
		[Fact]
		public void ProcessorRunsTheDocumentThroughThePipelineItsMatcherTakes()
		{
			string sitemap = Path.Combine(TestFiles.NewFolder(), "invoices.sitemap");
			File.WriteAllText(sitemap,
				"<sitemap>" +
				"  <components>" +
				"    <component name='IsOrder' src='Enterprise.Tests.DocumentNameMatcher' assembly='Enterprise.Tests.dll' />" +
				"    <component name='IsInvoice' src='Enterprise.Tests.DocumentNameMatcher' assembly='Enterprise.Tests.dll' />" +
				"    <component name='Check' src='Enterprise.Tests.StampTransformer' assembly='Enterprise.Tests.dll'>" +
				"      <settings><StampSettings><Value>checked</Value></StampSettings></settings>" +
				"    </component>" +
				"    <component name='Export' src='Enterprise.Tests.StampTransformer' assembly='Enterprise.Tests.dll' />" +
				"  </components>" +
				"  <pipelines>" +
				"    <pipeline name='Orders' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"      <component type='IsOrder'><configure><document>Order</document></configure></component>" +
				"      <component type='Export'><configure /></component>" +
				"    </pipeline>" +
				"    <pipeline name='Invoices' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"      <component type='IsInvoice'><configure><document>Invoice</document></configure></component>" +
				"      <component type='Check'><configure /></component>" +
				"      <component type='Export'><configure /></component>" +
				"    </pipeline>" +
				"  </pipelines>" +
				"</sitemap>");
			DataPool pool = new DataPool();
			pool.RootNode.Documents.Add(new Document(pool, "Invoice"));

			ServerLocalStrategy server = new ServerLocalStrategy(new SystemConfiguration());
			XmlDocument result = server.Run(sitemap, pool.XmlDocument);
			server.Shutdown();

			Document invoice = new DataPool(result).RootNode.Documents["Invoice"];
			Assert.Equal("checked", invoice.Fields["Check"].Value);
			Assert.Equal("done", invoice.Fields["Export"].Value);
			Assert.Equal("Check", invoice.Fields[0].Name);
		}

		[Fact]
		public void RemovingAPipelineComponentRemovesItsOwnNode()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "orders.sitemap");
			File.WriteAllText(file,
				"<sitemap><components>" +
				"<component name='Check' src='Enterprise.Tests.StampTransformer' assembly='Enterprise.Tests.dll' />" +
				"<component name='Export' src='Enterprise.Tests.StampTransformer' assembly='Enterprise.Tests.dll' />" +
				"</components><pipelines><pipeline name='Orders' src='DrabeTix.Runtime.Processor.Pipeline' assembly='DrabeTix.Runtime.dll'>" +
				"<component type='Check'><configure /></component><component type='Export'><configure /></component>" +
				"</pipeline></pipelines></sitemap>");
			Sitemap sitemap = new Sitemap(file);
			IPipelineDescriptor orders = sitemap.getPipelineDescriptor("Orders");

			orders.removePipelineComponent(orders.PipelineComponents[0]);
			XmlNodeList left = sitemap.InnerXml.SelectNodes("sitemap/pipelines/pipeline/component");
			Assert.Equal(1, left.Count);
			Assert.Equal("Export", left[0].Attributes["type"].Value);
		}

		[Fact]
		public void SettingsReadBackKeepTheKindOfANestedSetting()
		{
			XmlConfigurator configurator = new XmlConfigurator(new XmlDocument());
			configurator.Serialize(new ConnectionSettings { Proxy = new PortProxySettings { Host = "proxy", Port = 8080 } }, "Connection");

			ConnectionSettings read = new ConnectionSettings();
			configurator.Configure(read, "Connection");
			Assert.Equal(8080, Assert.IsType<PortProxySettings>(read.Proxy).Port);
		}

		[Fact]
		public void SettingsSavedWithAnIgnoreAttributeLeaveOutThePropertiesMarkedWithIt()
		{
			string file = Path.Combine(TestFiles.NewFolder(), "user.config");
			XmlConfigurator2 configurator = ConfiguratorManager.GetCustomConfigurator2(file);
			configurator.Serialize(new LoginSettings { User = "anna", Password = "secret" }, "Login", typeof(NotSavedAttribute));

			XmlDocument saved = new XmlDocument();
			saved.Load(file);
			Assert.Equal("anna", saved.SelectSingleNode("//Login/User").InnerText);
			Assert.Null(saved.SelectSingleNode("//Login/Password"));
		}
	}

	public class NotSavedAttribute : System.Attribute
	{
	}

	public class LoginSettings
	{
		public string User { get; set; }
		[NotSaved]
		public string Password { get; set; }
	}

	public class ProxySettings
	{
		public string Host { get; set; }
	}

	public class PortProxySettings : ProxySettings
	{
		public int Port { get; set; }
	}

	public class ConnectionSettings
	{
		public ProxySettings Proxy { get; set; }
	}

	/// <summary>A matcher module: takes the documents whose first document has the configured name.</summary>
	public class DocumentNameMatcher : IMatcher
	{
		public string Name { get; set; }

		public void setProcessor(Processor processor)
		{
		}

		public bool match(XmlDocument data, XmlNodeList config)
		{
			return new DataPool(data).RootNode.Documents[0].Name == config[0].InnerText;
		}
	}

	public class StampSettings
	{
		public string Value { get; set; } = "done";
	}

	/// <summary>A transformer module: adds a field named after the module with the value of its settings.</summary>
	public class StampTransformer : BaseTransformer, IConfigurable2<StampSettings>
	{
		private StampSettings settings;

		public void Configure(StampSettings settings)
		{
			this.settings = settings;
		}

		public override XmlDocument transform(XmlDocument data, IParameters parameters)
		{
			DataPool pool = new DataPool(data);
			pool.RootNode.Documents[0].Fields.Add(new Field(pool, Name, settings.Value));
			return data;
		}
	}
}
