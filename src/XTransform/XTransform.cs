/*
 * Command-line tool that applies an XSLT stylesheet to an XML file and writes the result to an
 * output file, passing any extra name=value arguments to the stylesheet as parameters.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Net;

namespace XTransform
{
	class XTransform
	{
		[STAThread]
		static void Main(string[] args)
		{
			if (args.Length < 3) {
				Console.WriteLine("usage: XTransform <InFile> <transform.xsl> <OutFile> "
					+ "[<XslParName>=<Value>]...");
				return;
			}
			if (!File.Exists(args[0])) {
				Console.WriteLine("File {0} does not exist !", args[0]);
				return;
			}
			if(!File.Exists(args[1])) {
				Console.WriteLine("File {0} does not exist !", args[1]);
				return;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(args[0]);
			XPathNavigator xDoc = xmlDocument.DocumentElement.CreateNavigator();

			XmlUrlResolver resolver = new XmlUrlResolver();
			// The current user's credentials go with any URL the stylesheet pulls in through
			// imports or document().
			resolver.Credentials = CredentialCache.DefaultCredentials;

			XsltSettings settings = new XsltSettings(true /* document()*/, false /* XSLScript*/);
			XslCompiledTransform transform = new XslCompiledTransform();
			try
			{
				transform.Load(args[1], settings, resolver);
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.ToString());
				return;
			}

			XsltArgumentList extraParam = new XsltArgumentList();
			for(int i = 3; i < args.Length; i++) {
				// Splitting stops at the first '=', so "a=b=c" gives parameter "a" with value
				// "b=c"; parameters use the empty namespace.
				string[] parPair = args[i].Split("=".ToCharArray(), 2);
				extraParam.AddParam(parPair[0], "", parPair[1]);
			} // for i

			// FileMode.Create overwrites an existing output file from the start.
			using(Stream xForm = new FileStream(args[2], FileMode.Create))
			{
				transform.Transform(xDoc, extraParam, xForm);
			}
		} // Main
	}
}
