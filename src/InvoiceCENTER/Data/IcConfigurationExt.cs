using System;
using System.Net.Sockets;
using System.Xml;
// Use name space for filestream access
using System.IO;
using System.Net.Configuration;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Sitemap;

namespace InvoiceCENTER.Data
{
	public class IcConfigurationExt : IcConfiguration
	{
		private static readonly ITrace trace = TraceManager.GetTracer( typeof (IcConfigurationExt));

		/// <summary>
		/// The project path comes from the "project" parameter of the IcExtraction component in the
		/// sitemap.
		/// </summary>
		public IcConfigurationExt(ISitemap Sitemap)
		{
			string fullConfigurationFilename = Sitemap.getComponentDescriptor("IcExtraction").Parameters["project"].String;
			string AppSitemapPath = Sitemap.BasePath;
			string fileToLoad = fullConfigurationFilename;

			trace.WriteFine("path project " + fullConfigurationFilename);
			trace.WriteFine("AppSitemapPath " + AppSitemapPath);
		
			// A relative project path is resolved against the sitemap base path. That result is
			// also used to find the folder that holds configuration.xml.
			if (!Path.IsPathRooted(fullConfigurationFilename)) 
				fileToLoad = Path.Combine(AppSitemapPath,fullConfigurationFilename);
			fileToLoad = Path.GetDirectoryName(fileToLoad);

			// create a new XML config document
			XmlDocument ipjDoc = new XmlDocument();

			// load from file
			ipjDoc.Load(Path.Combine(AppSitemapPath, fullConfigurationFilename));

                        // create a new XML config document
			XmlDocument icConfDoc = new XmlDocument();

			// load from file
			icConfDoc.Load(fileToLoad + @"\configuration.xml");

			// get access 
			mConfigurationData["ipj"] = ipjDoc;
			// This key has to match the Object entry in ParamTable, because the instance GetValue
			// looks up CountryLegal under "configuration".
			mConfigurationData["configuration"] = icConfDoc;
		}
	}
}
