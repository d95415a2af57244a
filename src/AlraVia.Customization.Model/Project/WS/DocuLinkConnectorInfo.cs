/*
 * Describes a single fixed connector: the class name, name and identifier are constants, and their
 * setters ignore input. The constructor builds the four configuration parameter types from which
 * DocuLinkConnector creates folder parameters on first write.
 */
using System;
using AlraVia.Cafe.Model;


namespace AlraVia.Customization.Model.Project.WS
{
	public class DocuLinkConnectorInfo : AbstractModelItem, IDocuLinkConnectorInfo
	{
		public const string LocalConnectorClassName = "ixos.adc.appl.dl.impl.ADCRecordManager";
		protected IModelItemCollection<IDocuLinkConfigParameterType> configParams;
		
		/// <summary>
		/// Each instance gets its own collection. The identifiers here must match the strings
		/// DocuLinkConnector looks up, or those lookups return null.
		/// </summary>
		public DocuLinkConnectorInfo()
		{
			configParams = new ModelItemCollection<IDocuLinkConfigParameterType>();

			IDocuLinkConfigParameterType configParam = null;
			configParam = new DocuLinkConfigParameterType();
			configParam.Identifier = "QuerySpecificationType";
			configParam.DocuLinkDataType = DocuLinkDataType.String;
			configParams.Add(configParam);
			configParam = new DocuLinkConfigParameterType();
			configParam.Identifier = "DistinctProperty";
			configParam.DocuLinkDataType = DocuLinkDataType.String;
			configParams.Add(configParam);
			configParam = new DocuLinkConfigParameterType();
			configParam.Identifier = "InternalDistinctFetchLimit";
			configParam.DocuLinkDataType = DocuLinkDataType.Integer;
			configParams.Add(configParam);
			configParam = new DocuLinkConfigParameterType();
			configParam.Identifier = "ShowOnlyAsFolder";
			configParam.DocuLinkDataType = DocuLinkDataType.Boolean;
			configParams.Add(configParam);
		}
		
		/// <summary>
		/// The key is this item's position in its parent collection, for example "0" for the first
		/// entry, so it changes when earlier items are removed or reordered.
		/// </summary>
		public override string HashKey
		{
			get
			{
				IModelItemCollection container = ParentItem as IModelItemCollection;
				return container.IndexOf(this).ToString();
			}
		}

		#region IDocuLinkConnectorInfo Members

		public virtual string ClassName
		{
			get {return LocalConnectorClassName;}
			set {}
		}

		public virtual string Name
		{
			get {return "PDMS";}
			set {}
		}

		public override string Identifier
		{
			get {return "PDMS";}
			set {}
		}

		public virtual  string Description
		{
			get {return null;}
			set {}
		}

		public virtual IModelItemCollection<IDocuLinkConfigParameterType> ConfigProperties
		{
			get { return configParams; }
		}


		#endregion
	}
}
