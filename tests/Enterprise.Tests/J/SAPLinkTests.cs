using System;
using System.IO;
using System.Linq;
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
		static readonly string systems = WriteSystem();

		static string WriteSystem()
		{
			string dir = TestFiles.NewFolder();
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
</system>");
			Environment.SetEnvironmentVariable("SAPNCO_SYSTEMS", dir);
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
	}
}
