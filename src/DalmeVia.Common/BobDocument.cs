/*
 * Builds the output fields for a document type from its BobApplication. The constructor sets a
 * default layout, the en-GB country, a culture list and a norm field manager. CreateFields walks
 * the application's functions and adds one group per function to the channel's editable data
 * source. For table functions it also adds one sub-field per column, using a single running tab
 * order. The sub-field overloads all funnel into one private builder. The overload that takes norm
 * descriptions also merges norm fields into the channel configuration and publishes the resulting
 * manager on ProjectManager.Instance.
 */
using System.Collections.Generic;
using System;
using Bob;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;

namespace DalmeVia.Common
{
	/// <summary>
	/// Base strategy for all templates / forms / etc.
	/// </summary>
	public class BobDocument : BaseDocumentTypeStrategy
	{
		#region Constructor

		/// <summary>
		/// Cultures is filled only when it is still null or empty, so a value already set is kept.
		/// Otherwise the format interpretation list is joined with single spaces.
		/// </summary>
		public BobDocument()
		{
			Layout = new DocumentTypeLayoutSettings();
			Country = Common.Country.GetCountry("en-GB");
			// make sure NumberFormatInterpretation feature is included
			if (Cultures == null || Cultures.Length == 0)
				Cultures = string.Join(" ", IXRARIX.Base.MemberParams.formatInterpretationList);
			NormFieldManager = new NormFieldManager(1);
		}

		/// <summary>
		/// Not serialized, so it must be assigned again after deserialization. CreateFields reads
		/// BobApplication.BobFunctions directly, so a null value makes it throw.
		/// </summary>
		[XmlIgnore]
		public BobApplication BobApplication { get; set; }

		[XmlIgnore]
		public NormFieldManager NormFieldManager { get; set; }

		public DocumentTypeLayoutSettings Layout { get; set; }

		#endregion

		#region FieldMgmt
		// Create all output fields for the document type
		protected void CreateFields(OutputChannel channel)
		{
			// create bob functions
			int dIndex = 1;
			// dIndex is shared between groups and columns. For example, a table function with two
			// columns takes tab orders 1, 2 and 3, and the next function starts at 4.
			foreach (BobFunction bf in BobApplication.BobFunctions)
			{
				OutputGroup og = AddBobFunction(channel, bf.Name, bf.GetType().FullName, bf.BobFunctionParams, true, dIndex++);

				if (bf is TableFunction)
				{
					foreach (TableItemParams itm in (bf as TableFunction).ColumnParams)
					{
						// Columns hang off the group's DataSourceField and all share the practice
						// id "Bob.TableFunction_Item".
						AddBobSubField(channel, itm, "Bob.TableFunction_Item", og.DataSourceField, dIndex++);
					}
				}
			}
		}

		/// <summary>
		/// Add group field
		/// </summary>
		public OutputGroup AddBobFunction(OutputChannel channel, string name, string bobFunction, BobParams parameters, bool notNull, int tabOrder)
		{
			// The name must be set before the channel[name] lookup below, because the OutputGroup
			// is fetched from the channel by that name.
			var tabParentField = ((IEditableDataSource)channel.DataSource).AddGroup();
			tabParentField.Name = name;
			tabParentField.IsBobField = true;
			string TableKey = tabParentField.Id;

			// Practice id and parameters are written both to the channel's property object for the
			// group id and to the group's own AutomationProperties.
			var autoPrp = (AutomationProperties)channel.GetProperty(tabParentField.Id, typeof(AutomationProperties));
			autoPrp.PracticeId = bobFunction;
			autoPrp.Practice = parameters;

			var og = (OutputGroup)channel[name];
			og.PresentationProperties.Label = name;
			og.PresentationProperties.TabOrder = tabOrder;
			og.AutomationProperties.PracticeId = bobFunction;
			og.AutomationProperties.Practice = parameters;
			og.PresentationProperties.Visible = true;
			og.CommonProperties.NotNull = notNull;
			return og;
		}

		/// <summary>
		/// Same as the five-argument overload, then attaches the configured norm fields to the new
		/// field.
		/// </summary>
		public OutputField AddBobSubField(OutputChannel channel, BobParams parameters, string practiceId, DataSourceField parentField, int tabOrder, string[] normdescriptions)
		{
			var of = AddBobSubField(channel, parameters, practiceId, parentField, tabOrder);
			AddNormfields(channel, of, normdescriptions);
			return of;
		}

		/// <summary>
		/// Add table field
		/// </summary>
		public OutputField AddBobSubField(OutputChannel channel, BobParams parameters, string practiceId, DataSourceField parentField, int tabOrder)
		{
			// Defaults: no label, visible, not on a separate line.
			return AddBobSubField(channel, parameters, null, practiceId, true, parentField, false, tabOrder);
		}
		OutputField AddBobSubField(OutputChannel channel, BobParams parameters, string label, string practiceId, bool visible, DataSourceField parentField, bool separateLine, int tabOrder)
		{
			// No parent means no field is created, and null is returned.
			if (parentField == null)
				return null;

			//add field to parent field (group or table)
			var fld = ((IEditableDataSource)channel.DataSource).AddField(parentField);
			//set name property
			if (parameters is TableItemParams)
			{
				// Table columns are named by ColumnName; all other parameters use their Name.
				fld.Name = (parameters as TableItemParams).ColumnName;
			}
			else
			{
				fld.Name = parameters.Name;
			}

			string columnKey = fld.Id;

			//create output group to hold fields (bob function)
			var newgroup = new OutputGroup(parentField);
			var newfield = new OutputField(fld);
			newgroup.Fields.Add(newfield);
			newfield.Parent = newgroup;

			// The property objects come from the channel by field id, so the settings below are
			// made on the channel's objects for this field.
			newfield.AutomationProperties = (AutomationProperties)channel.GetProperty(fld.Id, typeof(AutomationProperties));
			newfield.PresentationProperties = (PresentationProperties)channel.GetProperty(fld.Id, typeof(PresentationProperties));
			newfield.CommonProperties = (CommonProperties)channel.GetProperty(fld.Id, typeof(CommonProperties));

			newfield.PresentationProperties.Label = label;
			newfield.PresentationProperties.Visible = visible;
			newfield.AutomationProperties.PracticeId = practiceId;
			newfield.AutomationProperties.Practice = parameters;
			newfield.PresentationProperties.DisplayInSeparateLine = separateLine;
			newfield.PresentationProperties.TabOrder = tabOrder;

			return newfield;
		}

		/// <summary>
		/// Add the fixed set of normfields (via statement) to the outputfield based on the given configuration XML
		/// </summary>
		private void AddNormfields(OutputChannel channel, OutputField bf, string[] normdescriptions)
		{
			// Starts from the channel's existing norm field configuration so earlier entries are
			// kept.
			var normFieldManager = new NormFieldManager(channel.NormFieldComponents, false);
			// The prefix is concatenated without a separator; a parent named "Lines" and field
			// "Amount" give "LinesAmount".
			var prefix = bf.Parent == null ? "" : ((OutputField)bf.Parent).Name;
			foreach (NormField nf in OutputField.GetNormfieldsFromConfigurationXml(normdescriptions))
			{
				nf.Add(prefix + bf.Name);
				normFieldManager.add(nf);
			}
			// The merged configuration is written back to the channel, and the manager replaces
			// the one held by the ProjectManager singleton.
			channel.NormFieldComponents = normFieldManager.CreateConfigurationXml();
			ProjectManager.Instance.NormFieldManager = normFieldManager;
		}
		#endregion

		#region Private Helpers
		// restrict available configurable bob functions for editor
		public virtual List<Type> GetLegalFunctions()
		{
			// The base returns null; derived document types override this to supply their own
			// list.
			return null;
		}
		#endregion
	}
}
