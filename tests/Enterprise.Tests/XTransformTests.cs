using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Enterprise.Tests
{
	public class XTransformTests
	{
		static string Run(params string[] args)
		{
			MethodInfo main = Type.GetType("XTransform.XTransform, XTransform", true)
				.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				main.Invoke(null, new object[] { args });
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		[Fact]
		public void TransformsTheFileWithAParameter()
		{
			string dir = TestFiles.NewFolder();
			string input = Path.Combine(dir, "in.xml");
			string xsl = Path.Combine(dir, "t.xsl");
			string output = Path.Combine(dir, "out.txt");
			File.WriteAllText(input, "<orders><order id=\"1\">Pens</order><order id=\"2\">Paper</order></orders>");
			File.WriteAllText(xsl,
				"<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">" +
				"<xsl:param name=\"title\"/><xsl:output method=\"text\"/>" +
				"<xsl:template match=\"/orders\"><xsl:value-of select=\"$title\"/>" +
				"<xsl:for-each select=\"order\">;<xsl:value-of select=\"@id\"/>=<xsl:value-of select=\".\"/></xsl:for-each>" +
				"</xsl:template></xsl:stylesheet>");

			Run(input, xsl, output, "title=List=A");

			Assert.Equal("List=A;1=Pens;2=Paper", File.ReadAllText(output));
		}

		[Fact]
		public void AStylesheetThatFailsToCompileIsReportedAndLeavesTheOutputFile()
		{
			string dir = TestFiles.NewFolder();
			string input = Path.Combine(dir, "in.xml"), xsl = Path.Combine(dir, "t.xsl"), output = Path.Combine(dir, "out.txt");
			File.WriteAllText(input, "<orders/>");
			File.WriteAllText(xsl, "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"><xsl:template match=\"/\"><xsl:value-of/></xsl:template></xsl:stylesheet>");
			File.WriteAllText(output, "List=A");

			Assert.Contains("Exception", Run(input, xsl, output));
			Assert.Equal("List=A", File.ReadAllText(output));
		}

		[Fact]
		public void ShowsUsageAndMissingFiles()
		{
			Assert.StartsWith("usage: XTransform <InFile> <transform.xsl> <OutFile>", Run("a", "b"));
			string missing = Path.Combine(TestFiles.NewFolder(), "none.xml");
			Assert.Equal($"File {missing} does not exist !", Run(missing, "t.xsl", "out.txt").Trim());
		}
	}
}
