// OR 1809:CUSTOM:START:GENERAL -- This extension will be used to get the relation values
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App;
using Nordaza.Scan.Extension.ECR;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.Indexing.FieldTypes;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict.WS;
using AlraVia.Customization.Model.UserManagement;
using AlraVia.WSService;

namespace Nordaza.Scan.Extension.ECR
{
	#region Definitions
	/// <summary>
	/// Relation retriever extension for enterprise capture
	/// </summary>
	public class RelationRetriever : IScanExtension, System.IDisposable
	{
		/// <summary>
		/// Customization model
		/// </summary>
		private AlraVia.Customization.Model.ICustomizationModel wsService;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the RelationRetriever class
		/// </summary>
		public RelationRetriever()
		{
			// Give ability to the user to view/modify the fields datas
			CommandsDispatcher.Instance.IndexingFieldInitializedEvent += new CommandsDispatcher.IndexingFieldInitializedDelegate(Instance_IndexingFieldInitializedEvent);
			// The handlers are attached in the constructor, not in Initialize (which does
			// nothing), so they stay active until Dispose removes them.
			CommandsDispatcher.Instance.IndexingFieldAdvancedSettingsEvent += new CommandsDispatcher.IndexingFieldAdvancedSettingsDelegate(Instance_IndexingFieldAdvancedSettingsEvent);
			CommandsDispatcher.Instance.IndexingFieldHasAdvancedSettingsEvent += new CommandsDispatcher.IndexingFieldHasAdvancedSettingsDelegate(Instance_IndexingFieldHasAdvancedSettingsEvent);
		}
		#endregion

		#region Public Methods
		#region Initialize
		/// <summary>
		/// Initialize the extension
		/// </summary>
		/// <param name="application">Application hosting this extension</param>
		/// <param name="rootNodeHklmHklm">HKLM for Local Machine</param>
		/// <param name="rootNodeHkcuHklm">HKCU for Current User</param>
		/// <param name="rootNodeHkcuHkcu">HKCU for Current User</param>
		/// <param name="parent">Parent window</param>
		public void Initialize(IScanApplication application,
			IConfigNode rootNodeHklmHklm,
			IConfigNode rootNodeHkcuHklm,
			IConfigNode rootNodeHkcuHkcu,
			IWin32Window parent)
		{
		}
		#endregion
		#endregion

		#region Event Management
		/// <summary>
		/// Management of the event IndexingFieldInitializedEvent
		/// </summary>
		/// <param name="f"></param>
		private void Instance_IndexingFieldInitializedEvent(object f)
		{
			// Parsing in two parts to no duplicate code and flexibilise this extension
			IPluginData pluginData = ParsePluginData(f);

			// If the field is already initialize, nothing is done in this function
			if (pluginData != null)
			{
				// FETCH and InitFieldWithRelationData are now in this function
				InitFieldWithRelationData(f as Field, pluginData);
			}
		}

		/// <summary>
		/// Management of the event IndexingFieldAdvancedSettingsEvent
		/// </summary>
		/// <param name="field"></param>
		private void Instance_IndexingFieldAdvancedSettingsEvent(object field)
		{
			//parsign in two parts to no duplicate code and flexibilize this extension
			IPluginData pluginData = ParsePluginData(field);

			// Only fields carrying plugin data that parses get the relation dialog; all other
			// fields are ignored.
			if (pluginData != null)
			{
				// The cast cannot give null here because ParsePluginData returns null for anything
				// that is not a Field.
				string shortCaption = (field as Field).DisplayName;
				EditRelationDisplayProperty editRelationDisplayProperty = new EditRelationDisplayProperty(shortCaption, pluginData);

				// On OK, the same pluginData object given to the dialog is serialized back into
				// the field's PluginData string; any other result leaves the field unchanged.
				if (editRelationDisplayProperty.ShowDialog().Equals(DialogResult.OK))
					UpdatePluginData(field, pluginData);
			}
		}

		/// <summary>
		/// Management of the event IndexingFieldHasAdvancedSettingsEvent
		/// </summary>
		/// <param name="field"></param>
		/// <param name="result"></param>
		private void Instance_IndexingFieldHasAdvancedSettingsEvent(object field, ref bool result)
		{
			// Another handler may already have set result to true; this one only sets it while it
			// is still false, so it never turns a true back into false.
			if (result == false)
			{
				IPluginData pluginData = ParsePluginData(field);
				// True exactly when the field has plugin data that parses.
				result = (pluginData != null);
			}
		}
		/// <summary>
		/// UpdatePluginData
		/// </summary>
		/// <param name="f"></param>
		/// <param name="pluginData"></param>

		private void UpdatePluginData(object f, IPluginData pluginData)
		{
			(f as Field).PluginData = PluginDataFactory.PluginDataToString(pluginData);
		}

		/// <summary>
		/// ParseaPluginData
		/// </summary>
		/// <param name="f"></param>
		/// <returns>IPluginData</returns>
		private IPluginData ParsePluginData(object f)
		{
			// first chech wether or not it is field : the result is null, the plugindatas are inexistents
			IPluginData pluginData = null;

			// Any exception while parsing is swallowed and reported as null, which every caller
			// treats as "not a relation field".
			try
			{
				// in casting in no field then the result is null
				Field field = f as Field;

				// Non-Field arguments and fields with null or empty PluginData both give null.
				if (field != null)
				{
					// retrieve the string that containt the plugindata
					string strPluginData = field.PluginData;

					// if the string is null then the result is null
					if (strPluginData != null && strPluginData.Length > 0)
					{
						// create an object of the plugindata class
						pluginData = PluginDataFactory.PluginDataFromString(strPluginData);
					}
				}
				return pluginData;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Call from the event IndexingFieldInitializedEvent
		/// </summary>
		/// <param name="field">Field</param>
		/// <param name="pluginData">PluginData</param>
		private void InitFieldWithRelationData(Field field, IPluginData pluginData)
		{
			// Fill the choice list according to the right property, then sorted by the display property

			// First : the fetch limit's value
			int fetchLimit = pluginData.Fetchlimit;
			// Localized text thrown later, so it ends up as the last choice when the server
			// truncates the result.
			string cutOffError = StringTable.GetString("Fetchlimit exceeded");

			// Second : the correct request
			// The order tag : orderby -> order
			string displayProperty = System.Security.SecurityElement.Escape(pluginData.DisplayProperty);
			// Escaping turns &, <, >, quotes and apostrophes into entities, so the names can sit
			// inside XML attribute values without breaking the query.
			string targetPropertyType = System.Security.SecurityElement.Escape(pluginData.TargetPropertyType);
			string targetEntityType = System.Security.SecurityElement.Escape(pluginData.TargetEntityType);
			// Selects the display and target properties of the target entity type, drops rows
			// whose target is null, and sorts ascending and case-sensitively by the display
			// property; e.g. display Name, target Code and entity Customer return Name and Code of
			// every Customer that has a Code, ordered by Name.
			string queryString = "<query version=\"1.0\">" +
									"  <select>" +
										"    <property name=\"" + displayProperty + "\"/>" +
										"    <property name=\"" + targetPropertyType + "\"/>" +
									"  </select>" +
									"  <where>" +
										"    <and>" +
											"      <isa entitytype=\"" + targetEntityType + "\"/>" +
											"      <not>" +
												"        <isnull>" +
													"          <property name=\"" + targetPropertyType + "\"/>" +
												"        </isnull>" +
											"      </not>" +
										"    </and>" +
									"  </where>" +
									"  <order>" +
										"    <property name=\"" + displayProperty + "\" order=\"asc\" casesensitive=\"true\"/>" +
									"  </order>" +
								"</query>";

			// Third : the FieldTypeList declaration. Declare it here to catch exceptions in the choice list's field
			FieldTypeList ft = null;

			// Set before Session is read so that, if a login dialog shown now is cancelled,
			// DmsServiceManager stops prompting for later fields.
			try
			{
				// RelationRetriever.
				DmsServiceManager.m_relationRetriever = true;

				// VC34954 - 6.5x: Port ECR extension to work with ECR 6.5. Use the customization model
				wsService = DmsServiceManager.Session;

				// Assigned by the out parameter; it stays false if the query call throws first.
				bool fetchLimitExceeded = false;

				// get the records that match the query from the data server.
				AlraVia.WSService.WSRecord[] wsRecords = GetWSRecordsFromServer(queryString, fetchLimit, out fetchLimitExceeded);

				// null means no records or no data dictionary; the existing choices are then left
				// as they were.
				if (wsRecords != null)
				{
					#region Looking for  target Field Name

					// get the wsrecords that match the query from the data server.
					AlraVia.WSService.WSEntity[] wsEntities = null;

					// The entities are fetched in a second round trip; an exception there aborts
					// before the choice list is cleared.
					if (wsRecords != null)
						wsEntities = GetWSEntitiesFromServer(wsRecords);

					#endregion

					if (ft == null)
					{
						// null when the field's type is not a list type, in which case only a
						// trace is written.
						ft = field.FieldType as FieldTypeList;
					}

					if (ft != null)
					{
						// Clearing first makes repeated initialization replace earlier choices
						// instead of adding to them.
						ft.Choices.Clear();

						if (field.Mandatory == false)
						{
							// Optional fields get a first entry with an empty value shown as "-",
							// so that no relation can be chosen.
							ft.Choices.Add(new IndexingPair(string.Empty, "-"));
						}

                        foreach (AlraVia.WSService.WSRecord record in wsRecords)
						{
							// The display property is what the user sees; the target property is
							// the value kept for the choice.
							object objectInIndexerfield = getProperty(record, pluginData.DisplayProperty);
							object value = getProperty(record, pluginData.TargetPropertyType);

							// Records missing either property are skipped without a trace.
							if (value != null && objectInIndexerfield != null)
							{
								if (objectInIndexerfield is DateTime)
								{
									// Date values on both sides are converted to local time before
									// they go into the list.
									objectInIndexerfield = ((DateTime)objectInIndexerfield).ToLocalTime();
								}

								if (value is DateTime)
								{
									value = ((DateTime)value).ToLocalTime();
								}

								// The order follows the server's sort by display property;
								// duplicates are not removed.
								ft.Choices.Add(new IndexingPair(value, objectInIndexerfield));
                            }
						}
					}
					else
					{
						System.Diagnostics.Trace.WriteLine("RelationRetriever.InitFieldWithRelationData_NullReferenceError: ft value is null.", "2.LOGSEV");
					}
				}

				// 6.5x change to use new fetchLimitExceeded flag in WSQueryResult
				if (fetchLimitExceeded == true)
				{
					// Thrown after the list has been filled, so the catch appends the cut-off
					// message as an extra entry with an empty value after the returned choices.
					throw new Exception(cutOffError);
				}
			}
			catch (Exception exception)
			{
				/// The set of supported exceptions are
				/// System.NullReferenceException - an exception occured, its message is added to the ft list
				/// The exception is then also added to the Trace system
				System.Diagnostics.Trace.WriteLine(exception, "2.LOGSEV");

				// ft is assigned only after records arrive, so failures in login or the query are
				// only traced, while later failures also show their message as a choice.
				if (ft != null)
				{
					ft.Choices.Add(new IndexingPair("", exception.Message));
				}
			}
		}

		/// <summary>
		/// Get the property of a record using a Identifier
		/// </summary>
		/// <param name="record">AlraVia.WSService.WSRecord</param>
		/// <param name="Identifier">Identifier</param>
		/// <returns>Property</returns>
		private object getProperty(AlraVia.WSService.WSRecord record, string Identifier)
		{
			AlraVia.WSService.WSProperty[] properties = record.wsProperties;

			// Properties are scanned in order, and the first simple property with a matching id
			// wins.
			foreach (AlraVia.WSService.WSProperty wsProperty in properties)
			{
				AlraVia.WSService.WSSimpleProperty wsSimpleProperty = wsProperty as AlraVia.WSService.WSSimpleProperty;

				if (wsSimpleProperty != null)
				{
					if (wsSimpleProperty.id == Identifier)
					{
						return wsSimpleProperty.value;
					}
				}
				else
				{
					// The scan stops at the first property that is not a simple property, so a
					// match after it is not found and null is returned.
					System.Diagnostics.Trace.WriteLine("RelationRetriever.getProperty_NullReferenceError: wsSimpleProperty variable value is null.", "2.LOGSEV");
					break;
				}
			}
			// if property not found
			return null;
		}

		/// <summary>
		/// Get the records that match the query from the data server.
		/// </summary>
		/// <param name="queryString">The query string to use, e.g. <query version="1.0"><and><isa entitytype="CUSTOM_00005"/><like><property name="IxCity" case="ci">Fra</property><literal type="string">CUSTOM_00001.IxCity_0*</literal></like><not><isnull><property name="IxCity"/></isnull></not></and></query></param>	
		/// <param name="fetchLimit">Indicate the max number of records to fetch per query</param>
		/// <param name="fetchLimitExceeded">Flag to indicated if user should be warned of WSQuery resultset cutoff</param>
		/// <returns></returns>
		private AlraVia.WSService.WSRecord[] GetWSRecordsFromServer(string queryString, int fetchLimit, out bool fetchLimitExceeded)
		{
			// Stays null unless the query returns at least one record.
			AlraVia.WSService.WSRecord[] wsRecords = null;

			//VC34953 - 6.5x: Port ECR extension to work with ECR 6.5. Internal change to handle the new customization model
			AlraVia.Customization.Model.DataDict.WS.DataDictionary dataDictionary = wsService.DataDictionary as AlraVia.Customization.Model.DataDict.WS.DataDictionary;

			// Needs the session's data dictionary to be the web-service implementation; wsService
			// must already be set, as InitFieldWithRelationData does before calling.
			if (dataDictionary != null)
			{
				AlraVia.WSService.WSDmsClient dmsServiceWS = dataDictionary.DmsService;
				AlraVia.WSService.OTAuthentication authentication = dmsServiceWS.CreateOTAuthentication();

				// fetchLimit comes directly from the plugin data and caps the number of records
				// returned.
				AlraVia.WSService.WSQueryResult queryResult = dmsServiceWS.Query(ref authentication, queryString, null, fetchLimit);

				// 6.5x: Fetch Limit Bugfix:  Use property in WSQueryResult in ECR 6.5
				fetchLimitExceeded = false;

				// An empty array is turned into null, so callers only test for null.
				if (queryResult.wsRecords != null && queryResult.wsRecords.Length != 0)
				{
					wsRecords = queryResult.wsRecords;
				}
				// 6.5x: Fetch Limit Bugfix: If WSQueryResult.wsPropertiesMap exists, check it for FETCH_LIMIT_EXCEEDED key; if found, true/false = Boolean value of this key
				if (queryResult.WSPropertiesMap != null)
				{
					// The flag is optional: without the map or this property it stays false.
					AlraVia.WSService.WSSimpleProperty prop = queryResult.WSPropertiesMap["FETCH_LIMIT_EXCEEDED"] as AlraVia.WSService.WSSimpleProperty;
					if (prop != null)
					{
						// Convert.ToBoolean accepts values such as "true" or "False"; any other
						// text throws FormatException, which the caller's catch shows as a choice
						// entry.
						fetchLimitExceeded = Convert.ToBoolean(prop.value);
					}
					else
					{
						System.Diagnostics.Trace.WriteLine("RelationRetriever.GetWSRecordsFromServer_NullReferenceError: prop value is null.", "2.LOGSEV");
					}
				}
			}
			else
			{
				System.Diagnostics.Trace.WriteLine("RelationRetriever.GetWSRecordsFromServer_NullReferenceError: dataDictionary value is null.", "2.LOGSEV");
				// The out parameter is assigned on every path, as C# requires.
				fetchLimitExceeded = false;
			}

			return wsRecords;
		}

		/// <summary>
		/// Get the entities that match the query from the data server.
		/// </summary>
		/// <param name="wsRecords">Records retrieved from server, step before Wsentities</param>
		/// <returns>The WS records that represents the entities.</returns>
		private AlraVia.WSService.WSEntity[] GetWSEntitiesFromServer(AlraVia.WSService.WSRecord[] wsRecords)
		{
			AlraVia.WSService.WSEntity[] wsEntities = null;
			// i first holds the record count that sizes the array, then is reused as the loop
			// index.
			int i = wsRecords.Length;
			{
				AlraVia.WSService.WSIdentifier[] wsIDs = new AlraVia.WSService.WSIdentifier[i];

				// Exception manage
				for (i = 0; i < wsRecords.Length; i++)
				{
					// One identifier per record, in the same order as the records.
					wsIDs[i] = CreateWSIdentifier(wsRecords[i]);
				}

				//VC34953 - 6.5x: Port ECR extension to work with ECR 6.5. Internal change to handle the new customization model
				AlraVia.Customization.Model.DataDict.WS.DataDictionary dataDictionary = wsService.DataDictionary as AlraVia.Customization.Model.DataDict.WS.DataDictionary;

				if (dataDictionary != null)
				{
					AlraVia.WSService.WSDmsClient dmsServiceWS = dataDictionary.DmsService;
					AlraVia.WSService.OTAuthentication authentication = dmsServiceWS.CreateOTAuthentication();
					// On the path without a data dictionary, only a trace is written and null is
					// returned.
					wsEntities = dmsServiceWS.GetEntities(ref authentication, wsIDs);
				}
				else
				{
					System.Diagnostics.Trace.WriteLine("RelationRetriever.GetWSEntitiesFromServer_NullReferenceError: dataDictionary value is null.", "2.LOGSEV");
				}
			}
			return wsEntities;
		}

		/// <summary>
		/// Create a WSIdentifier from a WSRecord in the ScanECR namespace
		/// </summary>
		/// <param name="wsRecord">The WSRecord to convert to a WSIdentifier</param>
		/// <returns>A new WSIdentifier</returns>
		public static AlraVia.WSService.WSIdentifier CreateWSIdentifier(AlraVia.WSService.WSRecord wsRecord)
		{
			// Four slots are always allocated; slots stay null when the record carries fewer than
			// four of the identifying properties.
			AlraVia.WSService.WSIdentifier id = new AlraVia.WSService.WSIdentifier();
			id.wsProperties = new AlraVia.WSService.WSProperty[4];

			int recordLength = wsRecord.wsProperties.Length;

			// j counts the copied properties and n walks the record; the loop ends at the record's
			// end or after four copies, e.g. a record holding only the Id and VersNo properties
			// gives [Id, VersNo, null, null].
			for (int j = 0, n = 0; n < recordLength && j < 4; n++)
			{
				AlraVia.WSService.WSProperty prop = wsRecord.wsProperties[n];

				// Matches keep the record's own order, not the order of the tests on this line.
				if (prop.id == "nordaza.dms:Id" || prop.id == "nordaza.dms:VersNo" || prop.id == "nordaza.dms:ChangeNo" || prop.id == "nordaza.dms:VersChangeNo")
				{
					id.wsProperties[j++] = prop;
				}
			}

			return id;
		}
		#endregion

		#region Is scan extension
		/// <summary>
		/// Menu handling via IGUICommand is not needed for this extension. This 
		/// extension is absent from all menus
		/// </summary>
		public IGUICommand[] MainMenuCommands
		{
			// Returns no commands for the main menu.
			get { return null; }
		}
		/// <summary>
		/// Menu handling via IGUICommand is not needed for this extension. This 
		/// extension is absent from all menus
		/// </summary>
		public IGUICommand[] ToolsMenuCommands
		{
			// Returns no commands for the tools menu.
			get { return null; }
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Release resources allocated by this extension
		/// </summary>
		public void Dispose()
		{
			// Unsubscribing with new delegate instances removes the handlers added in the
			// constructor, because delegate equality compares target and method.
			CommandsDispatcher.Instance.IndexingFieldInitializedEvent -= new CommandsDispatcher.IndexingFieldInitializedDelegate(Instance_IndexingFieldInitializedEvent);
			CommandsDispatcher.Instance.IndexingFieldAdvancedSettingsEvent -= new CommandsDispatcher.IndexingFieldAdvancedSettingsDelegate(Instance_IndexingFieldAdvancedSettingsEvent);
			CommandsDispatcher.Instance.IndexingFieldHasAdvancedSettingsEvent -= new CommandsDispatcher.IndexingFieldHasAdvancedSettingsDelegate(Instance_IndexingFieldHasAdvancedSettingsEvent);
		}
		#endregion
	}
}
// OR 1809:CUSTOM:STOP -- This extension will be used to get the relation values
