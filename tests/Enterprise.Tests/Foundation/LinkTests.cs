using System;
using DrabeTix.Link;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// A link configuration as a caller of the link library hands it in: it saves its own text
	/// and names the link type that it creates.
	/// </summary>
	public class TestLinkConfiguration : ILinkConfiguration
	{
		public string Server = "";

		public string Label { get { return "Test link to " + Server; } }

		public Type CustomLinkType { get { return typeof(TestRootLink); } }

		public void Check() { }

		public ILinkConfiguration Clone() { return new TestLinkConfiguration { Server = Server }; }

		public void StripUserConfidentials() { }

		public string Save() { return Server; }

		public void Load(string saved) { Server = saved; }
	}

	public class TestRootLink : IRootLink
	{
		readonly ILinkConfiguration config;

		public TestRootLink(ILinkConfiguration config) { this.config = config; }

		public ILinkConfiguration LinkConfiguration { get { return config; } }

		public string Ping() { return "pong"; }

		public string RootUri { get { return "net.tcp://" + ((TestLinkConfiguration)config).Server; } }

		public T GetRootLink<T>() where T : class, IRootLink { return this as T; }
	}

	public class LinkTests
	{
		[Fact]
		public void LinkConfigurationTravelsAsXmlAndCreatesItsLink()
		{
			string message = CaptureLink.SerializeLinkConfiguration(new TestLinkConfiguration { Server = "capture01:19284" });
			Assert.Contains("TestLinkConfiguration", message);

			ILinkConfiguration received = CaptureLink.DeserializeLinkConfiguration(message);
			IRootLink link = new CaptureLink(received).GetLink<IRootLink>();

			Assert.Equal("net.tcp://capture01:19284", link.RootUri);
			Assert.Same(received, link.LinkConfiguration);
			// A link type that does not implement the asked interface is refused.
			Assert.Throws<Exception>(() => CaptureLink.GetLink<INodeLink>(received));
		}
	}
}
