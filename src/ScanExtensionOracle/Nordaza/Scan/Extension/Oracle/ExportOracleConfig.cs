using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;

using Scan.Indexing.Import.Oracle;

namespace Nordaza.Scan.Extension.Oracle
{
	// electronic Scan indexing Extension CLSID
	[ComVisible(true), Guid("C5D89B14-5194-4359-A11C-69792B727159")]
	public class ExportOracleConfig : IExportOracleConfig
	{
		private Hashtable m_maporacleFieldCount;

		public ExportOracleConfig()
		{
			m_maporacleFieldCount = null;
		}

		/// <summary>
		/// Creates the payload file for fulltext indexing
		/// </summary>
		/// <param name="indexingValues">the indexing values of the table entry, which belongs to the document</param>
		/// <param name="payloadPath">the absolute path to the payload file, which must be produced</param>
		/// <param name="node"></param>
		/// <param name="document"></param>
		public void CreatePayLoad(IIndexingValues indexingValues, string payloadPath, IConfigNode node, IDocument document)
		{
			DPOracleManager dp = new DPOracleManager();

			try
			{
				if (node != null)
				{
					IConfigNode fieldnode = node.GetSubNode("OracleFieldCount");

					if(fieldnode != null)
					{
						// Rebuilt on each call that has the subnode; otherwise the map from an
						// earlier call on this instance is passed on.
						this.m_maporacleFieldCount = new Hashtable();

						string[] names = fieldnode.GetValueNames();

						foreach (string fieldIndex in names)
						{
							m_maporacleFieldCount.Add(fieldIndex, fieldnode.GetValue(fieldIndex));
						}
					}
				}

				// Default-Version 1.0
				IConfigNode AResult = new RegistryConfigNode(RegistryRoot.LocalMachine, @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM");

				string strOracleProxyVersion = "1.0";
				// Declared outside the try so the catch can write the default value back.
				IConfigNode CustomSettings = null;				
				try
				{
					CustomSettings = AResult.GetSubNode("CustomSettings");
					strOracleProxyVersion = CustomSettings.GetValue("OracleProxyVersion") as string;
				}
				catch(MissingValueException)
				{
					// Wert existiert nicht leg neu an
					CustomSettings.SetString("OracleProxyVersion", strOracleProxyVersion);  // exception are cought
				}
				catch(Exception ex)
				{
					// Any other failure is only traced, and the version stays at the default.
					Trace.WriteLine(ex);
				}

				dp.OracleProxyVersion = strOracleProxyVersion;
			}
			catch
			{
			}

			// Runs even when reading configuration failed, since the outer catch swallows
			// everything; the map may be null here.
			dp.WritePayLoad(indexingValues, payloadPath, m_maporacleFieldCount, document);
		}
	}
}
