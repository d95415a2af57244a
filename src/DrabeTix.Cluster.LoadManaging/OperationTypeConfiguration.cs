using System;
using System.Xml; 
using System.IO;
using DrabeTix.Collections;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Cluster
{
	public class OperationTypeConfiguration
	{
		private static readonly DrabeTix.Diagnostics.Tracing.ITrace trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer(typeof(OperationTypeConfiguration)); 

		#region properties

		/// <summary>
		/// Only this section is read or rewritten. Other content of the file stays untouched.
		/// </summary>
		private const string xmlPath = "/configuration/drabetixLoadManager/operationTypes";
		/// <summary>
		/// Set by the reading Configure overload; saving writes back to whichever file was read
		/// last.
		/// </summary>
		private static string configFile = string.Empty;
		private static OperationTypeDictionary operationTypes = new OperationTypeDictionary();

		public static OperationTypeDictionary OperationTypes
		{
			get { return operationTypes; }
			set 
			{
				// The value is assigned in memory before the save, so it stays in effect even if
				// the save throws.
				operationTypes = value;	// save value as new configuration

				// save config to file
				Configure(value);
			}
		}
		#endregion

		/// <summary>
		/// Configuration OperationTypes.
		/// </summary>
		/// <param name="configFile">
		/// Sample:
		///  <OperationTypes>
		///  This element contains one or more <OperationType>
		///	    <OperationType>
		///			<Name>My method</Name>
		///			<InvokeCount>0</InvokeCount>
		///			<Timeout></Timeout>
		///		</OperationType>
		///  </OperationTypes>
		/// </param>
		public static void Configure(string configFile)
		{
			
			OperationTypeConfiguration.configFile = configFile;

			try
			{
				// A missing file leaves the existing types unchanged; reading only adds or
				// overwrites entries by name.
				if(!File.Exists(configFile))
					return;

				XmlDocument xmlConfigFile = new XmlDocument();
				xmlConfigFile.XmlResolver = null;
				xmlConfigFile.Load(configFile);	
				XmlNode configSection = xmlConfigFile.SelectSingleNode(OperationTypeConfiguration.xmlPath);

				// ignore configuration if unavailable
				if(configSection == null)
					return;

				// Both lower-case and capitalised element names are accepted. If two types share a
				// name, the later one wins.
				XmlNodeList nodes = configSection.SelectNodes("*[name()='operationType' or name()= 'OperationType']");

				foreach(XmlElement node in nodes)
				{
					XmlSerializerEx serializer = new XmlSerializerEx(typeof(OperationType));
					OperationType operationType = (OperationType)serializer.Deserialize(node);
					OperationTypeConfiguration.OperationTypes[operationType.Name] = operationType;

					DrabeTix.Diagnostics.Tracing.ITrace trace = DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer("DrabeTix.Cluster.Configuration");
					trace.WriteFine("New " + operationType);

				}
			}
			catch(Exception ex)
			{
				// Read errors are only traced, so types loaded before the failure stay configured.
				trace.WriteWarning(string.Format("Reading operation types configuration from file \"{0}\" failed. Operation types ignored.", configFile), ex);
			}
		} // Configure

		/// <summary>
		/// Configuration OperationTypes.
		/// </summary>
		/// <param name="configFile">
		/// Sample:
		///  <OperationTypes>
		///  This element contains one or more <OperationType>
		///	    <OperationType>
		///			<Name>My method</Name>
		///			<InvokeCount>0</InvokeCount>
		///			<Timeout></Timeout>
		///		</OperationType>
		///  </OperationTypes>
		/// </param>
		/// <param name="operationTypes">
		/// The operation types for configuration.
		/// </param>
		private static void Configure(OperationTypeDictionary operationTypes)
		{
		
			try
			{
				// Saving never creates the file or the section; if either is missing, the
				// in-memory types are not persisted.
				if(!File.Exists(configFile))
					return;

				XmlDocument xmlConfigFile = new XmlDocument();
				xmlConfigFile.XmlResolver = null;
				xmlConfigFile.Load(configFile);	
					XmlNode configSection = xmlConfigFile.SelectSingleNode(OperationTypeConfiguration.xmlPath);

				// ignore configuration if unavailable
				if(configSection == null)
					return;

				// Every existing child under the section is removed and fully replaced by the
				// current dictionary.
				configSection.RemoveAll();

				foreach(OperationType operationType in operationTypes.Values)
				{
					XmlSerializerEx serializer = new XmlSerializerEx(typeof(OperationType));
					configSection.AppendChild(serializer.Serialize(xmlConfigFile, operationType));
				}

				xmlConfigFile.Save(configFile);
			}
			catch(Exception ex)
			{
				// Unlike reading, a save failure is thrown to the caller of the OperationTypes
				// setter.
				throw new OperationTypeConfigurationException(string.Format("Saving operation types configuration to file \"{0}\" failed. ", configFile), ex);
			}
		} // Configure

		


		
	} // class OperationTypeConfiguration
}
