using System;
using System.Collections;

namespace CymeVio
{
	/// <summary>
	/// Kapselt den Aufbau und die Suche in der Tabelle.
	/// </summary>
	public class Lookup
	{		
		//Iterator der fuer den Aufbau der Tabelle verwendet wird
		protected TableIterator it; 

		//Tabelle in der gesucht wird
		protected Array table; 

		//interner Comparer fuer die Tabelle
		protected IComparer exComp;

		/// <summary>
		/// Konstruktor nur um Iterator zu setzen
		/// </summary>
		/// <param name="it"></param>
		public Lookup(TableIterator it)
		{
			this.it = it;
		}

		/// <summary>
		/// stub fuer exakte Suche
		/// </summary>
		/// <param name="Key">Key der gesucht wird</param>
		/// <param name="foundKey">Out of the found key.</param>
		/// <param name="val">Out of the connected value.</param>
		/// <returns>Gewicht des gefunden Wertes</returns>
		public virtual int lookup(string Key, out string foundKey, out string val )
		{
			foundKey = "";
			val ="";
			return 0;
		}

		public virtual int lookup(string Key, bool caseInsensitive, out string foundKey, out string val)
		{
			foundKey = "";
			val = "";
			return 0;
		}

		/// <summary>
		/// stub
		/// </summary>
		/// <param name="Key"></param>
		/// <param name="list"></param>
		/// <returns></returns>
		public virtual bool lookupAll(string Key, ref string[] list)
		{
			return false;
		}
		
		/// <summary>
		/// Iteriert ueber den Reader und erstellt in der ArrayList die Tabelle.
		/// </summary>
		/// <param name="reader"></param>
		public void buildTable(NormReader reader){
			// Every call rebuilds the whole table from the reader and replaces the previous one.
			it.setReader(reader); 
			string[] args; 
			ArrayList al = new ArrayList();
			while((args = it.next())!=null){
				al.Add(args);                
			}
			// exComp is set by the subclass; with the base class alone it is null and the rows
			// keep the reader's order.
			if (exComp != null) al.Sort(exComp);
			// Until buildTable has run, table is null and TableSize reports -1.
			table = al.ToArray(typeof(string[]));
		}

		/// <summary>
		/// Gibt Groesse der Tabelle zureuck. 
		/// (kann auch -1, falls nicht exisitert)
		/// </summary>
		public int TableSize
		{
			get 
			{
				// -1 separates a table that was never built from an empty one of size 0.
				if (table == null) return -1;
				else return table.Length;
			}
		}		
	}
}
