/*
 * Base class that gathers SLD data about an installation and posts it to an SLD host over HTTP.
 * Nothing here assigns the protected sldInfo, so it stays null until a subclass sets it. SendToSAP
 * passes sldInfo to the abstract PrepareXml, treats the returned string as a file path, reads that
 * file and POSTs its bytes to the configured host. LogInfo formats whatever sldInfo holds for
 * tracing, and ReplaceXml lets subclasses rewrite one node's text with a regular expression.
 */
using DrabeTix.Diagnostics.Tracing;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace InvoiceCaptureCenter.SLD
{
	public abstract class SLDDataSupplier : IDisposable
	{
		//----------------------------------------------------------------
		// Declaration Section
		//----------------------------------------------------------------
		#region Private Variables

		private static readonly ITrace trace = TraceManager.GetTracer(typeof(SLDDataSupplier));
		protected SLDConfigurationData config;
		protected SLDInfo sldInfo;

		#endregion Private Variables

		//----------------------------------------------------------------
		// Implementation Section
		//----------------------------------------------------------------

		#region Constructors and Destructors

		public SLDDataSupplier(SLDConfigurationData config)
		{
			// The trace call reads config's members, so a null config throws here rather than
			// later.
			this.config = config;
			trace.WriteFine(string.Format("SLDHost='{0}', Port='{1}', User='{2}'", config.SLDHost, config.Port, config.User));
		}

		#endregion Constructors and Destructors

		#region Public Methods

		public SLDInfo SLDInfo
		{
			get
			{
				return sldInfo;
			}
		}

		public abstract bool CollectData(IPPMSInfo ppmsInfo);

		/// <summary>
		/// The returned string must be a readable file path, because SendToSAP opens it with
		/// StreamReader and sends its whole content.
		/// </summary>
		public abstract string PrepareXml(SLDInfo sldInfo);

		public void SendToSAP()
		{
			// PrepareXml runs before host, port and user are checked, so it is called even when
			// validation then throws.
			string fileSavePath = PrepareXml(sldInfo);

			// Password is not checked; whatever it holds, even null or empty, goes to
			// NetworkCredential as is.
			if (string.IsNullOrEmpty(config.SLDHost))
				throw new Exception("Sending SLD data to SAP failed, SLD host not configured.");
			if (string.IsNullOrEmpty(config.Port))
				throw new Exception("Sending SLD data to SAP failed, port not configured.");
			if (string.IsNullOrEmpty(config.User))
				throw new Exception("Sending SLD data to SAP failed, user not configured.");

			try
			{
				// The whole file is read into memory and re-encoded as UTF-8 for the request body.
				StreamReader sreader = new StreamReader(fileSavePath);
				UTF8Encoding encoding = new UTF8Encoding();
				byte[] bytes = encoding.GetBytes(sreader.ReadToEnd());
				sreader.Close();

				HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create("http://" + config.SLDHost + ":" + config.Port + "/sld/ds");
				httpRequest.Method = "POST";
				httpRequest.Headers.Add("dsxmlversion", "2.0");
				httpRequest.Headers.Add("UserAgent", "SLD Data Supplier sldreg");

				CredentialCache credentialCache = new CredentialCache();
				// The credential is registered for this request address with the Basic scheme, so
				// it is only offered for a Basic challenge there.
				credentialCache.Add(httpRequest.Address, "Basic", new NetworkCredential(config.User, config.Password));
				httpRequest.Credentials = credentialCache;

				// The body must be written and the stream closed before GetResponse, which
				// completes the request.
				Stream requestStream = httpRequest.GetRequestStream();
				requestStream.Write(bytes, 0, bytes.Length);
				requestStream.Close();

				// GetResponse throws WebException for an error status, which the catch wraps, so
				// reaching the trace means the host answered with a success status.
				HttpWebResponse response = (HttpWebResponse)httpRequest.GetResponse();
				trace.WriteInfo(string.Format("SLD data successfully sent, response was '{0}' (SLDhost='{1}', port='{2}, user='{3}')",
					response.StatusCode, config.SLDHost, config.Port, config.User));
				response.Close();
			}
			catch (Exception e)
			{
				// Every failure in the try, file reading included, becomes one Exception naming
				// host, port and user, with the original kept as InnerException; the password is
				// left out.
				throw new Exception(string.Format("Failed to send SLD data to SAP (SLDhost='{0}', port='{1}, user='{2}')", config.SLDHost, config.Port, config.User), e);
			}
		}

		/// <summary>
		/// Finds the first node matching xpath relative to xmlNode and replaces every match of
		/// pattern in its InnerText; e.g. text 'v1.0', pattern '1\.0' and replace '2.0' give
		/// 'v2.0'. Setting InnerText replaces any child elements with a single text node.
		/// </summary>
		protected void ReplaceXml(XmlNode xmlNode, string xpath, string pattern, string replace)
		{
			XmlNode node = xmlNode.SelectSingleNode(xpath);

			if (node == null)
			{
				// A missing node is an error rather than skipped, so a wrong xpath is never
				// silently ignored.
				throw new Exception(string.Format("xpath statement returns null ({0})", xpath));
			}
			else
			{
				string sourceString = node.InnerText;
				sourceString = Regex.Replace(sourceString, pattern, replace);
				node.InnerText = sourceString;
			}
		}

		#endregion Public Methods

		#region IDisposable Members

		/// <summary>
		/// Empty: the class holds no disposable resources of its own.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion IDisposable Members

		/// <summary>
		/// Builds one trace string from sldInfo, turning each null field into an empty string so
		/// the format never prints null values.
		/// </summary>
		public string LogInfo
		{
			get
			{
				if (sldInfo != null)
				{
					string logInfo = string.Format("LocalSystemName='{0}', ComputerName='{1}', Product.Name='{2}', Product.Version='{3}', Product.ServicePack='{4}'Product.Id='{5}', Product.Vendor='{6}', Product.InstallDir='{7}', ",
						sldInfo.LocalSystemName != null ? sldInfo.LocalSystemName : string.Empty,
						sldInfo.ComputerName != null ? sldInfo.ComputerName : string.Empty,
						sldInfo.Product != null && sldInfo.Product.Name1 != null ? sldInfo.Product.Name1 : string.Empty,
						sldInfo.Product != null && sldInfo.Product.Version != null ? sldInfo.Product.Version : string.Empty,
						sldInfo.Product != null && sldInfo.Product.ServicePack != null ? sldInfo.Product.ServicePack : string.Empty,
						sldInfo.Product != null && sldInfo.Product.Id != null ? sldInfo.Product.Id : string.Empty,
						sldInfo.Product != null && sldInfo.Product.Vendor != null ? sldInfo.Product.Vendor : string.Empty,
						sldInfo.Product != null && sldInfo.Product.InstallDir != null ? sldInfo.Product.InstallDir : string.Empty);
					// Each component adds an indexed segment, e.g. the first gives
					// Component[0].Name='...', so the text grows with the list and ends with ', '.
					for (int i = 0; i < sldInfo.Components.Count; i++)
					{
						SLDSoftwareComponent component = sldInfo.Components[i];
						string componentInfo = string.Format("Component[{0}].Name='{1}', Component[{0}].Version='{2}', Component[{0}].Id='{3}', Component[{0}].InstallDir='{4}', Component[{0}].LogDir='{5}', ",
							i, component.Name != null ? component.Name : string.Empty, component.Version != null ? component.Version : string.Empty, component.Id != null ? component.Id : string.Empty,
							component.InstallDir != null ? component.InstallDir : string.Empty, component.LogDir != null ? component.LogDir : string.Empty);
						logInfo += componentInfo;
					}
					return logInfo;
				}
				else
					return "no SLD Info";
			}
		}
	}
}
