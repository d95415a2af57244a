/*
 * Groups the XML names used in DocuLink configuration documents: DTD file names, element names,
 * attribute names, fixed attribute values and DTD source options. The class has no access
 * modifier, so it and its nested classes are internal and visible only within this assembly.
 * DocuLinkAncestorFilter, for example, takes Nodes.AncestorFilter as its element name and reads
 * its three references from the property, ancestornodetypeid and ancestorproperty attributes.
 */
namespace AlraVia.Customization.Model.Project.WS
{
	class DCXmlNames
	{
        internal class Dtds
        {
            /// <summary>
            /// DTD file names for the system and view configuration documents, plus the string
            /// prefix kept in JarPrefix.
            /// </summary>
            internal const string SystemConfig= "DocuLinkEngineSystemConfig.dtd";
            internal const string ViewConfig= "DocuLinkEngineViewConfig.dtd";
            internal const string JarPrefix= "doculink://";
        }

        internal class Nodes
        {
            /// <summary>
            /// Element names. The C# names do not match the XML names, for example Folder is
            /// nodetype, View is nodetypes, ConnectionProfile is system and QueryForm is
            /// searchform.
            /// </summary>
            internal const string SystemConfig="systems";
            internal const string ConnectionProfile="system";
            internal const string View="nodetypes";
            internal const string Parameter="attribute";
            internal const string Label="label";
            internal const string Folder="nodetype";
            internal const string Property="property";
            internal const string Key="keyproperty";
            internal const string SystemProperties="systemproperties";
            internal const string SortedBy="orderby";
            internal const string ValueFilter="valuefilter";
            internal const string AncestorFilter="ancestorfilter";
            internal const string ContextFilter="contextfilter";
            internal const string QueryForm="searchform";
            internal const string QueryFormProperty="searchform_property";
        }

        internal class Attributes
        {
            /// <summary>
            /// Attribute names. Property and SortedByProperty share the XML name property, so the
            /// enclosing element decides which one is meant. Description is the only one written
            /// with a capital letter.
            /// </summary>
            internal const string ConnectionProfileRef= "systemid";
            internal const string Language="language";
            internal const string Class="class";
            internal const string Value="value";
            internal const string Value2="value2";
            internal const string FetchLimit="maxrows";
            internal const string SortedByProperty="property";
            internal const string SortOrder="order";
            internal const string Creator="creator";
            internal const string Changer="changer";
            internal const string CreationDate="creationdate";
            internal const string ChangingDate="changingdate";
            internal const string CreationTime= "creationtime";
            internal const string ChangingTime="changingtime";
            internal const string CreationTimeStamp="creationtimestamp";
            internal const string ChangingTimeStamp="changingtimestamp";
            internal const string Id="id";
            internal const string Name="name";
            internal const string Description= "Description";
            internal const string Property="property";
            internal const string AncestorProperty="ancestorproperty";
            internal const string AncestorNodeId="ancestornodetypeid";
            internal const string Operator="operator";
            internal const string ContextProperty="contextproperty";
            internal const string Type="type";
            internal const string NodeTypeId="nodetypeid";
            internal const string Visible="visibility";
            internal const string DefaultValue="default_value";
            internal const string Mandatory="mandatory";
            internal const string MandatoryGroup="mandatory_group";
            internal const string MaxSize="maxsize";
            internal const string MaxLength="maxlength";
            internal const string Filterable="filterable";
        }

        internal class Values
        {
            /// <summary>
            /// Fixed attribute values in upper case: two sort orders and eight comparison
            /// operators, from EQ to LIKE.
            /// </summary>
            internal const string OrderDescending= "DESCENDING";
            internal const string OrderAscending= "ASCENDING";
            internal const string OperatorEqual= "EQ";
            internal const string OperatorNotEqual= "NE";
            internal const string OperatorGreater= "GT";
            internal const string OperatorGreaterEqual= "GE";
            internal const string OperatorLess= "LT";
            internal const string OperatorLessEqual= "LE";
            internal const string OperatorBetween= "BETWEEN";
            internal const string OperatorLike= "LIKE";
        }

        internal class ConfigValues
        {
            /// <summary>
            /// The two values naming a DTD source: jar or file.
            /// </summary>
            internal const string DtdSourceJar= "jar";
            internal const string DtdSourceFile= "file";
        }
	}
}
