using System;
using System.Collections;

using System.Runtime.InteropServices;

namespace BELRAVEL.Data.Xml.Configuration
{
	/// <summary>
	/// defines the interface of a composite datatype
	/// </summary>
	[ComVisible(true)]
	[Guid("294F0EE3-FF8F-41e9-B234-D598FD4FD61F")]
	public interface ICompositeDataType : IDataType
	{
		#region properties
		/// <summary>
		/// this member indicates, if this composite datatype is one of the datatypes in the associated group
		/// </summary>
		bool FirstOf
		{
			// Marks this datatype as one alternative within its group, rather than a required
			// member of a sequence.
			get;
			set;
		}
		/// <summary>
		/// this member returns the associated group
		/// </summary>
		ICompositeDataTypes DataTypes
		{
			// The group this composite datatype owns. Adding or removing members takes effect only
			// after Apply.
			get;
		}
		/// <summary>
		/// access to the underlying xml element
		/// </summary>
		IXmlElement XmlElement
		{
			// The same XML element that backs this datatype, so direct edits bypass change
			// notification.
			get;
		}
		#endregion
	}

	/// <summary>
	/// defines the interface of a composite datatype group
	/// </summary>
	[ComVisible(true)]
	[Guid("F4B20934-8B90-4968-A891-7542A5FA92DC")]
	public interface ICompositeDataTypes : IDataTypes, System.Collections.IEnumerable
	{
		#region funtions
		/// <summary>
		/// inserts a datatype to the end of this group. For modification a call to <see cref="IDataType.Apply"/> is necessary.
		/// </summary>
		/// <param name="DataType"></param>
		void Add(IDataType DataType);
		/// <summary>
		/// removes a datatype from this group. For modification a call to <see cref="IDataType.Apply"/> is necessary.
		/// </summary>
		/// <param name="DataType"></param>
		void Remove(IDataType DataType);
		/// <summary>
		/// gets an <see cref="IDataType"/> by its id.
		/// </summary>
		/// <param name="Id"></param>
		/// <returns></returns>
		IDataType GetById(string Id);
		/// <summary>
		/// gets an <see cref="IDataType"/> by its index.
		/// </summary>
		/// <param name="Index"></param>
		/// <returns></returns>
		IDataType GetByIndex(int Index);
		/// <summary>
		/// checks if this <see cref="IDataType"/> is in the group.
		/// </summary>
		/// <param name="DataType"></param>
		/// <returns></returns>
		bool Contains(IDataType DataType);
		/// <summary>
		/// gets the first <see cref="IDataType"/> of the group.
		/// </summary>
		IDataType First { get; }
		/// <summary>
		/// gets the last <see cref="IDataType"/> of the group.
		/// </summary>
		IDataType Last { get; }
		/// <summary>
		/// gets the next <see cref="IDataType"/> of the group.
		/// </summary>
		/// <param name="DataType"></param>
		/// <returns></returns>
		IDataType Next(IDataType DataType);
		/// <summary>
		/// gets the next <see cref="IDataType"/> of the group by its id.
		/// </summary>
		/// <param name="Id"></param>
		/// <returns></returns>
		[ComVisible(false)]
		IDataType Next(string Id);
		/// <summary>
		/// gets the previous <see cref="IDataType"/> of the group.
		/// </summary>
		/// <param name="DataType"></param>
		/// <returns></returns>
		IDataType Prev(IDataType DataType);
		/// <summary>
		/// gets the previous <see cref="IDataType"/> of the group by its id.
		/// </summary>
		/// <param name="Id"></param>
		/// <returns></returns>
		[ComVisible(false)]
		IDataType Prev(string Id);
		/// <summary>
		/// gets the index of an <see cref="IDataType"/>.
		/// </summary>
		/// <param name="DataType"></param>
		/// <returns></returns>
		int IndexOf(IDataType DataType);
		/// <summary>
		/// checks if an <see cref="IDataType"/> with a given id is in the group.
		/// </summary>
		/// <param name="Id"></param>
		/// <returns></returns>
		[ComVisible(false)]
		bool Contains(string Id);
		/// <summary>
		/// gets the index of a <see cref="IDataType"/> specified by its Id.
		/// </summary>
		/// <param name="Id"></param>
		/// <returns></returns>
		[ComVisible(false)]
		int IndexOf(string Id);
		#endregion

		#region properties
		/// <summary>
		/// gets the number of <see cref="IDataType"/> of this group
		/// </summary>
		int Count { get; }
		/// <summary>
		/// access to the underlying xml element
		/// </summary>
		IXmlElement XmlElement { get; }
		#endregion

		/// <summary>
		/// inserts any datatype at a certain position.
		/// </summary>
		/// <param name="position"></param>
		/// <param name="dataType"></param>
		void Insert(IDataType position, IDataType dataType);
	}
}
