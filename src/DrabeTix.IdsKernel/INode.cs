using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
	/// <summary>
	/// A node in the profile structure tree is used to structure the profile and access it.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public interface INode : IItem, ICustomTypeDescriptor
	{
		///Accesses a node or item located directly below the current node.
		#region Children
		IEnumerator Children {get;}
		#endregion

		///Accesses all items of the current node on the same hierarchy level.
		#region Params
		IEnumerator Params {get;}
		#endregion

		/// <summary>
		/// Queries whether the node has child nodes that were not already defined by the Children property.
		/// </summary>
		#region HasChildren
		bool HasChildren {[return: MarshalAs(UnmanagedType.U1)] get;}
		#endregion

		///Starts the XML export of the profile parameters.<br/>
		///<br/>
		///Mode: 0=Export all parameters (also those which have not been issued).<br/>
		///1=Only export issued parameters.
		#region exportData
		void exportData(IExportStream ExportStream, int Mode);
		#endregion

		/// <summary>
		/// Accesses node or items within the profile tree using an absolute path assignment.
		/// </summary>
		#region Index
		[IndexerName("Descendant")]
		IItem this[string Path] {get;}
		#endregion
	}
}
