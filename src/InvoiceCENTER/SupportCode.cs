using System;
using System.Runtime.InteropServices;

namespace InvoiceCENTER
{

/// <summary>
/// Interface for transferring document structures in order to assign fields and row
/// fields
/// </summary>
/// 
/// <xmlparameter name="DebugHints" direction="in">
/// allow more debugging
/// </xmlparameter>
/// <xmlparameter name="Path" direction="in">
/// full qualified path of the field e.g. root/Header/someField
/// </xmlparameter>
/// <xmlparameter name="FieldName" direction="in">
/// The field name that should be assigned to the extracted characters
/// </xmlparameter>
/// <xmlparameter name="AssignHints" direction="in">
/// Mostly empty or special rules for the assignment
/// </xmlparameter>
/// <xmlparameter name="x" direction="in">
/// The left coordinate of the check bounding box
/// </xmlparameter>
/// <xmlparameter name="y" direction="in">
/// The upper coordinate of the check bounding box
/// </xmlparameter>
/// <xmlparameter name="w" direction="in">
/// The width of the bounding box.
/// </xmlparameter>
/// <xmlparameter name="h" direction="in">
/// The height of the bounding box.
/// </xmlparameter>
/// <xmlparameter name="poolField" direction="in">
/// A field from which this bounding box is calculated by x,w,..
/// </xmlparameter>
/// <xmlparameter name="RowName" direction="in">
/// A given row name, which is taken as the base row to which characters should be
/// added and which will be assigned.
/// </xmlparameter>
/// <xmlparameter name="row" direction="in">
/// A row matching RowName that is seen as the base row
/// to which characters should be added and which will be assigned.
/// </xmlparameter>
[Guid("6FFEE719-1449-4fd7-BB7C-217A40668353")]
public interface ILineOps
{
	/// <summary>
	/// Only the hints string is passed in here; how it is read is left to the implementing class.
	/// </summary>
	void setDebugHints(string DebugHints);
	void add(string FieldName, DrabeTix.Data.Xml.Field poolField, 
		int x, int y, int w, int h);
	/// <summary>
	/// The row is passed both by name and as an object, and both should refer to the same base row.
	/// </summary>
	void addRow(string RowName, DrabeTix.Data.Xml.TableRow row, 
		string FieldName, int x, int y, int w, int h);
	/// <summary>
	/// Path is fully qualified from the root, e.g. root/Header/someField.
	/// </summary>
	void addField(string Path, string FieldName, int x, int y, int w, int h);

	/// <summary>
	/// Returns a non-generic ArrayList, so callers must cast each element themselves.
	/// </summary>
	System.Collections.ArrayList assignFieldsToRows(string AssignHints);
		
	/// <summary>
	/// The result is a plain string array, which may hold any number of entries, including none.
	/// </summary>
	string[] assignTableToTable(string Path, string AssignHints);
}

/// <summary>
/// Interface to state during processing
/// </summary>
/// <seealso cref="ICloneable"/>
public interface INodeState : ICloneable
{
	/// <summary>
	/// Returns the outcome this node state records. The state is an ICloneable, so a state can be
	/// copied before it is handed on to a child node.
	/// </summary>
	bool success();
}

/// <summary>
/// The evaluation function type that can be hooked in for custom specific calculations instead of the
/// native rule.
/// </summary>
/// <param name="fatherState">
/// The state of the parent node.
/// </param>
/// <param name="sonState">
/// The state of the child processing node.
/// </param>
public delegate bool childFunc(INodeState fatherState, out INodeState sonState);
}
