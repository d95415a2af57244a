//
// Description: Collection of classes to fit the needs of the normalization process
//

using System;
using System.Collections;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;


namespace InvoiceCENTER.Data 
{
	/// <summary>
	/// A table class for invoicing domain logic.
	/// 
	/// <field name="Root" position="tabRoot" type="node">
	///		<annotation name="Root">
	///			<version>6</version>
	///		</annotation>
	///	<field name="MyTable" position="tabRoot/MyTable" type="node">
	///	    <annotation name="CloseType">
	///	        <version>6</version>
	///	    </annotation>
	///		<field name="row1" position="tabRoot/MyTable/row1" type="node">
	///			<field name="Name" position="tabRoot/MyTable/row1/Name" type="string">
	///				<data index="0" start="145" end="0" confidence="100" text="Mustermen"/>
	///			</field>
	///			<field name="VorName" position="tabRoot/MyTable/row1/VorName" type="string">
	///				<data index="0" start="46" end="132" confidence="100" text="Anna"/>
	///				<data index="1" start="65" end="135" confidence="100" text="Anno"/>
	///				<data index="3" start="90" end="125" confidence="100" text="Anne"/>
	///			</field>
	///		</field>
	///		<field name="row2" position="tabRoot/MyTable/row2" type="node">
	///			<field name="Name" position="tabRoot/MyTable/row2/Name" type="string">
	///				<data index="0" start="145" end="0" confidence="100" text="Müller"/>
	///				<data index="1" start="165" end="0" confidence="90" text="Mulla"/>
	///			</field>
	///			<field name="VorName" position="tabRoot/MyTable/row2/VorName" type="string">
	///				<data index="0" start="46" end="132" confidence="100" text="Anno"/>
	///			</field>
	///		</field>
	///	</field>
	/// <field name="MyTable2" position="tabRoot/MyTable" type="node">
	///	    <annotation name="CloseType">
	///	        <version>6</version>
	///	    </annotation>
	///		<field name="row1" position="tabRoot/MyTable/row1" type="node">
	///			<field name="Name" position="tabRoot/MyTable/row1/Name" type="string">
	///				<data index="0" start="145" end="0" confidence="100" text="Mustermen"/>
	///			</field>
	///			<field name="VorName" position="tabRoot/MyTable/row1/VorName" type="string">
	///				<data index="0" start="46" end="132" confidence="100" text="Anna"/>
	///				<data index="1" start="65" end="135" confidence="100" text="Anno"/>
	///				<data index="3" start="90" end="125" confidence="100" text="Anne"/>
	///			</field>
	///		</field>
	///		<field name="row2" position="tabRoot/MyTable/row2" type="node">
	///			<field name="Name" position="tabRoot/MyTable/row2/Name" type="string">
	///				<data index="0" start="145" end="0" confidence="100" text="Müller"/>
	///				<data index="1" start="165" end="0" confidence="90" text="Mulla"/>
	///			</field>
	///			<field name="VorName" position="tabRoot/MyTable/row2/VorName" type="string">
	///				<data index="0" start="46" end="132" confidence="100" text="Anno"/>
	///			</field>
	///		</field>
	///	</field>
	/// </field>
	/// </summary>

	public class IcTable : IcFld 
	{
		///<summary>instantiate generic subnodes of <c>Xpath</c> below <c>Root</c>
		///And add alternatives according to a cross product principle</summary>
		public static IcTable CreateFromFieldAndAlternatives (Field Root, String Xpath)
		{
			Field alternatives_Result	= null;
			// The clone is built from, so the field found under Root is not changed by creating
			// the table.
			alternatives_Result	=	(Field)new IcFld  ( Root,  Xpath).Clone();
			return
				CreateFromFieldAndAlternatives (alternatives_Result);
		}
		///<summary>instantiate generic subnodes of <c>Xpath</c> below <c>Root</c>
		///And add alternatives according to a cross product principle</summary>
		public static IcTable CreateFromFieldAndAlternatives (Field fld)
		{
			IcFld columns = new IcFld(fld);
			// A new document named "tabRoot" in the same pool takes the rows. The table is then
			// looked up by the source field's name, so the rows must be stored under that name.
			Document doc = new Document(fld.OwnerDataPool,"tabRoot");
			columns.saveWithAlternativesAsRows(doc);
			return new IcTable((Field)doc.Fields[fld.Name]);
		}


		///<summary> map details (rows) on on table; <see cref="TableRow">TableRow</see>  </summary>
		///@pre		Root != null && pool != null
		///IP:
		/// row annotation is not checked, nor if <c>Annot</c> has even length
		/// xpath selections automatically set baseColsType and baseRowType by name
		public IcTable (XmlNode Root, DataPool pool) : this(Root, pool, "*[*]", "*")
		{
		}
		///<summary> map details (rows) on table; <see cref="TableRow">TableRow</see>  </summary>
		///@pre		Root != null && pool != null
		///IP:
		/// row annotation is not checked, nor if <c>Annot</c> has even length
		public IcTable (XmlNode Root, DataPool pool, string RowsXpath, string ColsXpath) : base((Field) null)
		{
			Init( Root,  pool,  RowsXpath,  ColsXpath,  null);
		}
		/// <summary>
		/// maps table data with annotation
		/// </summary>
		/// @param	Root	table data (IcFields)
		/// @param	RowsXpath	like in XmlNode.SelectNodes
		/// @param	ColsXpath	like in XmlNode.SelectNodes
		/// @param	String [] Annot, List of name value pairs (multiple of (2+n)),  
		/// will annotate rows as <field type="node" name="Root">Table<annotation name="Name-1st" value="Value-1st"/>...<annotation name="Name-nth" value="Value-nth"/></field>
		/// 
		public IcTable (XmlNode Root, DataPool pool, string RowsXpath, string ColsXpath, string[] Annot) : base((Field) null)
		{
			Init( Root,  pool,  RowsXpath,  ColsXpath,  Annot);
		}
		/// <summary>
		/// maps table data with annotation
		/// </summary>
		/// @param	Root	table data (IcFields)
		/// @param	RowsXpath	like in XmlNode.SelectNodes
		/// @param	ColsXpath	like in XmlNode.SelectNodes
		/// @param	String [] RowAnnot, List of name value pairs (multiple of (2+n)),  
		/// will annotate rows as <field type="node" name="Root">Table<annotation name="Name-1st" value="Value-1st"/>...<annotation name="Name-nth" value="Value-nth"/></field>
		/// 
		private void Init (XmlNode Root, DataPool pool, 
			string RowsXpath, string ColsXpath, string[] RowAnnot)
		{
			IcFld result;
			// A node with a "name" child is read as a stored field. Any other element gets a new
			// empty field named after the element, so plain XML can also be the table root.
			if(Root.SelectSingleNode("name") != null)
			{
				result = new IcFld(Root, pool);
			}
			else
			{
				result = new     IcFld(new Field(pool,Root.Name));
			}
			((Field)result).SetAttribute("baseType","tableType");

			XmlNodeList xnlrows = Root.SelectNodes(RowsXpath);
			// ifrows and ifcols run parallel to xnlrows. Entry i holds the row field and the
			// column fields taken from the i-th matched node.
			IcFld[][] ifcols = new IcFld[xnlrows.Count][];
			IcFld[] ifrows = new IcFld[xnlrows.Count];
			for(int i = 0; i< xnlrows.Count; i++)
			{
				// Rows follow the same rule as the root: a "name" child means a stored field,
				// otherwise an empty field named after the element.
				if(xnlrows[i].SelectSingleNode("name") != null)
				{
					ifrows[i] = new IcFld(xnlrows[i], pool);
				}
				else
				{
					ifrows[i] = new IcFld(new Field(pool,xnlrows[i].Name));
				}
				((Field)ifrows[i]).SetAttribute("baseType","tableRowType");

				if(RowAnnot!=null && RowAnnot.Length>0)
				{
					// RowAnnot is read in pairs. The even entry is the annotation name and the odd
					// entry is an XPath evaluated on the row node, whose Value becomes the
					// annotation value. The length must be even.
					for(int j = 0; j< RowAnnot.Length; j+=2)
					{
						XmlNode ao = xnlrows[i].SelectSingleNode(RowAnnot[j+1]);
						// When the XPath matches nothing, no annotation is added, so rows can
						// carry different annotation sets.
						if(ao != null)
							((Field)ifrows[i]).Annotations.Add(new Annotation (pool, RowAnnot[j], ao.Value));
					}
				}
				ifcols[i] = IcFld.Create(xnlrows[i], pool, ColsXpath);
				appendData (ifrows[i], ifcols[i]);
			}
			// Rows are attached only after every row has its columns, and the built tree is
			// assigned to this.field last.
			appendData (result, ifrows);
			this.field=result;
		}
		/// <summary> create table from field</summary>
		public IcTable (Field field) : base((Field)field.Clone())
		{
		}
		///<summary>instantiate Root's node matching <c>Xpath</c> as Table</summary>
		public IcTable (Field field, string Xpath) : base((Field)field.Clone(), Xpath)
		{
		}
		///<summary>create table from rows in <c>flds</c></summary>
		///@param	flds	rows of IcFlds
		///@param	name	name of node to store rows in
		public IcTable (IcFld[] flds, String name)
		{
			// flds[0] supplies the pool, so flds must not be empty. The result is a table with a
			// single row named "row" whose columns are all of flds.
			Table tab = new Table( ((Field)flds[0]).OwnerDataPool, name);
			// create single row
			TableRow row = new TableRow ( ((Field)flds[0]).OwnerDataPool,"row");
			// add all fields to row
			appendData (row, flds);
			// add row to table
			tab.Rows.Add (row);
			// let it be
			this.field = tab;
		}
		/// traces details to rows in a table
		public static void  condTrace(bool cond, Table tab, ITrace trace, String header)
		{
			if (cond)
			{
				trace.WriteFine(":-) " + tab.Name + " :  " + header);
				// rowc counts rows from 0. Each field traces as "0 @ Name:  Müller = valid", and
				// an empty line follows each row.
				int rowc = 0;
				foreach (TableRow row in tab.Rows)
				{
					foreach (Field fld in row.Fields)
					{
						trace.WriteFine(rowc + " @ " + fld.Name + ":  " + fld.Value + " = " + fld.State);
                    }
                    rowc++;
					trace.WriteFine("");
				}
			}
		}
		/// traces details to rows in a table
		public void condTrace(bool cond, ITrace trace, String header)
		{
			condTrace(cond, (Table)this.field,trace,header);
		}
		///<summary>
		///saves field as node <c>Field name=</c>'<c>Name</c>' to <c>Root</c> state depends on child
		///if <c>Root</c> has already got a node <c>Field name=</c>'<c>Name</c>' the previous node is removed
		///</summary>
		public void  saveData(Field Root, String Name)
		{
			// A clone is stored, so later changes to this table do not reach Root. An existing
			// child with the same name is removed first, so only one remains.
			Field fld = (Field) this.field.Clone();
			fld.Rename(Name);
			Field old = (Field)Root.FieldsAndDocuments[Name];
			if (old != null)
			{
				Root.FieldsAndDocuments.Remove(old);
			}
			Root.Fields.Add(fld);
		}
		/// <summary>
		/// filter rows matching condition
		/// 
		/// https://www.w3.org/TR/xpath/#section-Node-Tests
		/// 
		/// </summary>
		/// <param name="DeleteSelection">select all rows to be deleted</param>
		public void filterRows (string DeleteSelection)
		{
			foreach ( Field childfld in field.SelectNodes(DeleteSelection))
			{
				field.Fields.Remove(childfld);
			}
		}
		/// <summary>
		/// sort rows with <c>Comparer</c>
		/// </summary>
		/// <param name="Comparer">see c# Sort (comparer (m$MSDN)</param>
		public void sortRows(IComparer Comparer)
		{
			// Rows must be read before Clear, which empties the source. Only children with
			// baseType "tableRowType" are put back, now in sorted order.
			IcFld[] sortrows = this.Rows;
			field.Fields.Clear();
			Array.Sort(sortrows, Comparer);
			appendData(this, sortrows);
		}
		///<summary>
		///rename all matching columns in all rows
		///</summary>
		public void renameColumns(string fromName, string toName)
		{
		    foreach(var row in Create(field,"*/"+fromName)) ((Field)row).Rename(toName);
		}
		///<summary>
		///rename all rows
		///</summary>
		public void renameRows(string toName)
		{
			Rename(Rows, toName);
		}
		#region properties

		/// <summary> access the rows</summary>
		///@return	the subnodes of this table 
		public IcFld[] Rows
		{
			get
			{
                // Only children with baseType "tableRowType" count as rows.
                return Create(field,"*[@baseType='tableRowType']");
			}
		}
		/// <summary> access this cell</summary>
		///@return	a child field to 'this' table row
		public IcFld this[int rowIndex, string colName]
		{
			get
			{
			    // field must be a Table whose rows are TableRows. rowIndex counts from 0.
			    return new IcFld((Field)((TableRow)((Table)field).Rows[rowIndex]).Fields[colName]);
			}
		}
		/// <summary> finally the table</summary>
		///@return	a child field to 'this' table row
		public IcFld this[int rowIndex, int colIndex]
		{
			get
			{
                return new IcFld((Field)((TableRow)((Table)field).Rows[rowIndex]).Fields[colIndex]);
			}
		}
		#endregion
		/// <summary> \deprecated outdated,  incomplete</summary>
		public void  saveColumnAsField(Field Root, string ColName)
		{
			Field newField=null;
			if(((Table)this.field).Rows.Count > 0)
			{
				// The first row's cell becomes the field and each later row's cell becomes an
				// alternative, so row order sets alternative order.
				for (int i = 0; i < ((Table)this.field).Rows.Count; i++)
				{
					if(i == 0)
					{
						newField = (Field)this[i, ColName];
					}
					else
					{
						newField.Alternatives.Add((Field)this[i, ColName]);
					}
				}
			}
			else
				newField = new Field(Root.OwnerDataPool, ColName, "", DataState.Valid);
			// Like saveData, this replaces any existing child of Root with the same name.
			Field fld = (Field) newField.Clone();
			Field old = (Field)Root.FieldsAndDocuments[ColName];
			if (old != null)
			{
				Root.FieldsAndDocuments.Remove(old);
			}
			Root.Fields.Add(fld);
		}

        private static readonly ITrace trace = TraceManager.GetTracer(typeof (IcTable));
	}

}
