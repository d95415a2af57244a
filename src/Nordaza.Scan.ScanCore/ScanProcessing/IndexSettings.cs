using System;
using System.Diagnostics;
using Nordaza.Clients.ConfigManager;
using ScanCore = Nordaza.Scan.ScanCore;
using DocumentModel = Nordaza.Scan.DocumentModel;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// Bestimmt welche Dokument Indexe editiert werden sollen (Nach Erkennung, manuell, etc.)
	/// </summary>
	public class IndexSettings : ScanCore.IIndexBehaviorSettings
	{
		/// <summary>
		/// Stored only indirectly: Validate is derived from CheckEnteredIndex and m_useRegExp, so
		/// Never maps to CheckEnteredIndex false and both other values to true.
		/// </summary>
		public enum ValidateType
		{
			Never = 0,
			RegExp = 1,
			Barcode = 2,
		}
		IConfigNode                 m_machineConfig;
		/// <summary>
		/// Null means not loaded yet; CheckInit fills it lazily from the "DocumentIndex" config
		/// node on first access under the lock.
		/// </summary>
		ScanCore.DocumentIndexSettings m_indexSettigs = null;
		bool                        m_useRegExp = false;
		string                      m_regExp = ".*";
		IConfigNode                 m_barcodeConfig = null;


		const string UseRegExp = "UseRegExp";
		const string RegExp    = "RegExp";

		/// <summary>
		/// Native barcode checker; the return code selects the error message in Validate, and the
		/// out string is not read here.
		/// </summary>
		[DllImport("PageProc.BarCode.dll", CharSet=CharSet.Unicode)]
		public static extern int BCCheckIndexExecute(IConfigNode a_pConfig, [ MarshalAs(UnmanagedType.LPTStr) ] System.String a_pszBarcodeText, out IntPtr a_ppszBarcodeName);

		public IndexSettings(IConfigNode machineConfig)
		{
			m_machineConfig = machineConfig;
			// Only clears cached state; nothing is read from the config until a property first
			// calls CheckInit.
			Reset();
		}

		///<summary>
		/// Resets the configuration to the default machine config settings
		///</summary>
		public void Reset()
		{
			// After Reset the next property access reloads everything from the machine config,
			// discarding unsaved in-memory values.
			lock(this)
			{
				m_indexSettigs        = null;
				m_useRegExp           = false;
				m_regExp              = ".*";
				m_barcodeConfig       = null;
			}
		}

		#region IIndexBehaviorSettings Members

		/// <summary>
		/// Rules are tried in order and the first match wins: a recognized but invalid index uses
		/// ModifyNotRecognized, an empty or unrecognized index uses ModifyManual, a recognized
		/// valid index uses ModifyRecognized.
		/// </summary>
		bool ScanCore.IIndexBehaviorSettings.CanModify(DocumentModel.IDocument document)
		{
			if(document == null)
				return false;

			// Sonderbehandlung für Aktualisierung
			if (document.DocState == 1)
				return false;

			if(document.DocumentIndex == null)
				return false;

			if(document.DocumentIndex.IsRecognizedByRecognitor && !document.DocumentIndex.IsValid && ModifyNotRecognized)
				return true;

			// An empty index counts as manual even if the recognitor flag is set, so ModifyManual
			// decides it.
			if(document.DocumentIndex.Index == null || document.DocumentIndex.Index.Length ==0 || document.DocumentIndex.IsRecognizedByRecognitor == false)
				if(ModifyManual)
					return true;

			if(document.DocumentIndex.IsRecognizedByRecognitor && document.DocumentIndex.IsValid && ModifyRecognized)
				return true;

			return false;	
		}

		bool ScanCore.IIndexBehaviorSettings.Validate(ref string newValue, out string errorMessage)
		{
			errorMessage = null;

			switch(Validate)
			{
				case ValidateType.RegExp:
					// The message is set before matching, so the caller gets it even on success;
					// callers should use it only when false is returned.
					errorMessage = Nordaza.Clients.CommonLibrary.StringTable.GetString("RegExErrorMessage");
					return Regex.Match(newValue, ValidateRegExp).Success;
				case ValidateType.Barcode:
					try
					{
						IntPtr barcodeInfo;
						// Any code other than 0 to 4 falls through to the return false below with
						// errorMessage still null.
						switch (BCCheckIndexExecute(m_barcodeConfig, newValue, out barcodeInfo))
						{
							case 0:
								//recognized matches to regex etc.
								return true;
							case 1:
								//recognized, doesn't match to regex
								errorMessage = Nordaza.Clients.CommonLibrary.StringTable.GetString("RegExErrorMessage");
								return false;
							case 2:
								//recognized, matches to regex, but with invalid checksum
								errorMessage = Nordaza.Clients.CommonLibrary.StringTable.GetString("BadChecksumErrorMessage");
								return false;
							case 3:
								//kein Barcode
								errorMessage = Nordaza.Clients.CommonLibrary.StringTable.GetString("NoBarcodeErrorMessage");
								return false;
							case 4:
								//recognized, doesn't match to barcode config
								errorMessage = Nordaza.Clients.CommonLibrary.StringTable.GetString("BarcodeNotMatched");
								return false;
						}
					}
					catch (Exception barcodeException)
					{
						// A failing native call or marshalling error is only traced and the value
						// is treated as invalid.
						System.Diagnostics.Trace.WriteLine(barcodeException.Message + System.Environment.NewLine + barcodeException.StackTrace);
					}
					return false;


				// With validation off every value is accepted.
				case ValidateType.Never:
					return true;
				default:
					return false;
			}
		}

		#endregion

		///<summary>
		/// Wird jedesmal aufgerufen 
		///</summary>
		public event EventHandler Changed;

		#region Configurationsattribute

		///<summary>
		/// Regeneration von manuell editierten Dokumentenindexen
		///</summary>
		public bool ModifyManual
		{
			get
			{
				lock(this)
				{
					CheckInit();
					return m_indexSettigs.NoneOrManualEnabled;
				}
			}
		}

		///<summary>
		/// Regeneration von Dokumenten mit nicht erkanntem Indexen
		///</summary>
		public bool ModifyNotRecognized
		{
			get
			{
				lock(this)
				{
					CheckInit();
					return m_indexSettigs.WrongRecognizedEnabled;
				}
			}
		}

		///<summary>
		/// Regeneration von Dokumenten mit erkanntem Indexen
		///</summary>
		public bool ModifyRecognized
		{
			get
			{
				lock(this)
				{
					CheckInit();
					return m_indexSettigs.AutomaticRecognizedEnabled;
				}
			}
		}

		/// <summary>
		/// Vererben von Indexeinstellungen an einzelnen Dokumenten die durch Scheidung erstellt wurden
		/// </summary>
		public bool InheritIndexForSeparation
		{
			get
			{ 
				lock(this)
				{
					CheckInit();
					return m_indexSettigs.InheritIndexForSeparation;
				}
			}
		}

		///<summary>
		/// Setzt die Eigenschaften atomar
		///</summary>
		public void SetModifyOptions(bool manual, bool notRecognized, bool recognized)
		{
			lock(this)
			{
				CheckInit();
				m_indexSettigs.NoneOrManualEnabled       = manual;
				m_indexSettigs.WrongRecognizedEnabled    = notRecognized;
				m_indexSettigs.AutomaticRecognizedEnabled= recognized;
				Save();
			}
		}

		/// <summary>
		/// Art der validierung des Indexes nach dem Editieren
		/// </summary>
		public ValidateType Validate
		{
			get 
			{ 
				lock(this)
				{
					CheckInit();
					// When checking is on and RegExp is not chosen, Barcode is assumed; there is
					// no way to store "check on" with no method.
					return (ValidateType)(m_indexSettigs.CheckEnteredIndex?(m_useRegExp?(int)ValidateType.RegExp:(int)ValidateType.Barcode):(int)ValidateType.Never);
				}
			}
		}

		/// <summary>
		/// RegularExpression gegen den der Dokumentenindex nach editieren geprüft wird
		/// </summary>
		public string ValidateRegExp
		{
			get 
			{ 
				lock(this)
				{
					CheckInit();
					return m_regExp;
				}
			}
		}

		/// <summary>
		/// Kopiert die Konfiguration, die für die Indexvalidation aktiv ist, in den übergebenen Knoten
		/// </summary>
		/// <param name="barcodeConfig"></param>
		public void CopyBarcodeValidationConfig(IConfigNode barcodeConfig)
		{
			lock(this)
			{
				CheckInit();
				ConfigNodeOperations.Copy(barcodeConfig, m_barcodeConfig);
			}
		}

		/// <summary>
		/// Setzt die Eigenschaften atomar
		/// </summary>
		/// <param name="type"></param>
		/// <param name="regExp"></param>
		/// <param name="barcodeConfig"></param>
		public void SetValidateOptions(ValidateType type, string regExp, IConfigNode barcodeConfig)
		{
			lock(this)
			{
				CheckInit();
				// Both RegExp and Barcode set CheckEnteredIndex true; m_useRegExp then tells them
				// apart.
				m_indexSettigs.CheckEnteredIndex = ((int)type)!=0;
				m_useRegExp         = (type == ValidateType.RegExp);
				m_regExp            = regExp;
				// Copy takes the target first, so this copies the passed node into the internal
				// barcode config.
				ConfigNodeOperations.Copy(m_barcodeConfig, barcodeConfig);
				Save();
			}
		}

		///<summary>
		/// Überprüft ob die interne Konfiguration schon geladen wurde
		///</summary>
		private void CheckInit()
		{
			if(m_indexSettigs != null)
				return;

			m_indexSettigs = new ScanCore.DocumentIndexSettings ( );
			IConfigNode documentIndexNode = m_machineConfig.GetSubNode ( "DocumentIndex" );
			ConfigNodeOperations.Transform(m_indexSettigs, documentIndexNode, false);
			try 
			{
				m_useRegExp = documentIndexNode.GetBool ( UseRegExp );
				// If UseRegExp is missing, neither value is read and the ".*" default from Reset
				// stays; if only RegExp is missing, UseRegExp is kept but the pattern stays ".*".
				m_regExp    = documentIndexNode.GetString( RegExp );
			} 
			catch (MissingValueException) 
			{
			}
			// Kopie der Barcodekonfiguration anlegen
			m_barcodeConfig = new MemoryConfigNode ( );
			// Every subnode of DocumentIndex is copied into an in-memory node, so later edits
			// don't touch the machine config until Save.
			foreach(string entryName in documentIndexNode.GetSubNodeNames())
				ConfigNodeOperations.Copy(m_barcodeConfig.GetSubNode(entryName), documentIndexNode.GetSubNode(entryName));
		}
		///<summary>
		/// Speichert die aktuelle Konfigureation in der Konfigurationsdatei oder in der Registry ab.
		///</summary>
		private void Save()
		{
			IConfigNode documentIndexNode = m_machineConfig.GetSubNode ( "DocumentIndex" );
			ConfigNodeOperations.Transform(documentIndexNode, m_indexSettigs);
			documentIndexNode.SetBool  ( UseRegExp, m_useRegExp );
			documentIndexNode.SetString( RegExp,    m_regExp );
			// Writes back only subnodes present in the in-memory copy; subnodes removed from it
			// stay in the machine config.
			foreach(string entryName in m_barcodeConfig.GetSubNodeNames())
				ConfigNodeOperations.Copy(documentIndexNode.GetSubNode(entryName), m_barcodeConfig.GetSubNode(entryName));
			// Changed is raised inside the lock, so handlers run while this instance is locked.
			if(Changed != null)
				Changed(this, new EventArgs());
		}
		#endregion
	}
}
