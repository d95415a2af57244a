using System;
using System.Globalization;
using System.Xml;

namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	///		Defines filter clauses in conjunctive normal form.
	/// </summary>
	public class Filter : IFilter
	{
		#region member vars
		private TraceLevel traceLevel;
		private FilterColumnsDictionary columns = new FilterColumnsDictionary();
		private FilterColumn columnComputer;
		private FilterColumn columnApplication;
		private FilterColumn columnPID;
		private FilterColumn columnThreadId;
		private FilterColumn columnEventId;
		private FilterColumn columnCategory;
		private FindFilter findFilter = new FindFilter();
		private bool filterColumnsOn;
		#endregion

		#region construction
		/// <summary>
		///		Initializes a new instance of the Filter class
		///		with <code>TraceLevel</code> set to <code>TraceLevel.Fine</code>.
		/// </summary>
		public Filter() : this(TraceLevel.Fine)
		{
		}

		/// <summary>
		/// 	Initializes a new instance of the Filter class.
		/// </summary>
		/// <param name="traceLevel">The Trace level.</param>
		public Filter(TraceLevel traceLevel)
		{
			this.traceLevel = traceLevel;
			columns["Computer"] = columnComputer = new FilterColumn(this, "Computer");
			columns["Application"] = columnApplication = new FilterColumn(this, "Application");
			columns["PID"] = columnPID = new FilterColumn(this, "PID");
			columns["ThreadId"] = columnThreadId = new FilterColumn(this, "ThreadId");
			columns["EventId"] = columnEventId = new FilterColumn(this, "EventId");
			columns["Category"] = columnCategory = new FilterColumn(this, "Category");
		}
		#endregion

		#region properties
		/// <summary>
		///		Access to the associated <code>FilterColumn</code> objects.
		/// </summary>
		public FilterColumn this[string key]
		{
			get{return columns[key];}
			set{columns[key] = value;}
		}

		/// <summary>
		///		The <code>TraceLevel</code>.
		/// </summary>
		public TraceLevel TraceLevel
		{
			get{return traceLevel;}
			set{traceLevel = value;}
		}

		/// <summary>
		///		<code>FilterColumn</code> Computer.
		/// </summary>
		public FilterColumn ColumnComputer
		{
			get{return columnComputer;}
		}

		/// <summary>
		///		<code>FilterColumn</code> Application.
		/// </summary>
		public FilterColumn ColumnApplication
		{
			get{return columnApplication;}
		}

		/// <summary>
		///		<code>FilterColumn</code> PID.
		/// </summary>
		public FilterColumn ColumnPID
		{
			get{return columnPID;}
		}

		/// <summary>
		///		<code>FilterColumn</code> ThreadId.
		/// </summary>
		public FilterColumn ColumnThreadId
		{
			get{return columnThreadId;}
		}

		/// <summary>
		///		<code>FilterColumn</code> EventId.
		/// </summary>
		public FilterColumn ColumnEventId
		{
			get{return columnEventId;}
		}

		/// <summary>
		///		<code>FilterColumn</code> Category.
		/// </summary>
		public FilterColumn ColumnCategory
		{
			get{return columnCategory;}
		}

		/// <summary>
		///		The <code>FindFilter</code>
		///		-> clause modifying filter results.
		/// </summary>
		public FindFilter FindFilter
		{
			get{return findFilter;}
			set{findFilter = value;}
		}
		#endregion

		#region methods
		/// <summary>
		///		Reset (unset) all filters.
		/// </summary>
		public void Reset()
		{
			// Sets the level to Info, not the Fine used by the parameterless constructor.
			traceLevel = TraceLevel.Info;
			columnCategory.Reset();
			columnComputer.Reset();
			columnApplication.Reset();
			columnPID.Reset();
			columnThreadId.Reset();
			columnEventId.Reset();
		}

		/// <summary>
		///		Determines whether the log message applies to this filter.
		/// </summary>
		/// <param name="message">The TraceMessage.</param>
		/// <param name="inProcess">Specifies whether the LogMessage was geneerated in process.</param>
		/// <returns>True whether the LogMessage is visible applying to this filter.</returns>
		public bool IsVisible(TraceMessage message, bool inProcess)
		{
			// test log-level:
			if(Convert.ToInt32(traceLevel) < Convert.ToInt32(message.TraceType))
				return false;

			// test filter columns:
			if(filterColumnsOn)
			{
				if(!columnCategory.IsVisible(message.Category))
					return false;
				// Messages from this process are tested only against Category; the other columns
				// matter only for messages from elsewhere.
				if(!inProcess)
				{
					if(!columnComputer.IsVisible(message.Computer))
						return false;
					if(!columnApplication.IsVisible(message.Application))
						return false;
					if(!columnPID.IsVisible(message.PID))
						return false;
					if(!columnThreadId.IsVisible(message.ThreadId))
						return false;
					// Invariant culture keeps the event id text the same as the values gathered by
					// Fill, whatever the current culture.
					if(!columnEventId.IsVisible(message.EventId.ToString(CultureInfo.InvariantCulture)))
						return false;
				}
			}

			// fin filter:
			if(!FindFilter.IsVisible(message))
				return false;

			return true; // Accept.
		}

		/// <summary>
		///		Serialized filter settings.
		/// </summary>
		public string Settings
		{
			get
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.AppendChild(this.ToXml(xmlDocument));
				return xmlDocument.InnerXml;
			}
			set
			{
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver, LoadXml does not fetch external resources named in the
				// settings text.
				xmlDocument.XmlResolver = null;
				xmlDocument.LoadXml(value);
				FromXml(xmlDocument.DocumentElement);
			}
		}

		/// <summary>
		///		Converts a filter object into a xml. 
		/// </summary>
		/// <param name="xmlDocument">The xml document.</param>
		/// <returns>System.Xml.XmlElement</returns>
		public XmlNode ToXml(XmlDocument xmlDocument)
		{
			try 
			{
				XmlElement xmlFilter = xmlDocument.CreateElement("filter");
				xmlFilter.SetAttribute("level",traceLevel.ToString());
				XmlNode xmlColumns = xmlFilter.AppendChild(xmlDocument.CreateElement("columns"));
				foreach(string key in columns.Keys)
				{
					// Only enabled columns are written, so FromXml leaves columns that were
					// disabled when saving unchanged.
					if(columns[key].enabled)
					{
						XmlElement xmlColumn = xmlDocument.CreateElement("column");
						xmlColumn.SetAttribute("name",key);
						xmlColumns.AppendChild(xmlColumn);
			
						XmlElement xmlIncludes = xmlDocument.CreateElement("includes");
						xmlColumn.AppendChild(xmlIncludes);
						xmlIncludes.SetAttribute("enabled",this[key].Includes.Enabled.ToString());
						foreach(string item in this[key].Includes)
						{
							XmlElement xmlItem = xmlDocument.CreateElement("item");
							xmlItem.AppendChild(xmlDocument.CreateTextNode(item));
							xmlIncludes.AppendChild(xmlItem);
						}

						XmlElement xmlExcludes = xmlDocument.CreateElement("excludes");
						xmlColumn.AppendChild(xmlExcludes);
						xmlExcludes.SetAttribute("enabled",this[key].Excludes.Enabled.ToString());
						foreach(string item in this[key].Excludes)
						{
							XmlElement xmlItem = xmlDocument.CreateElement("item");
							xmlItem.AppendChild(xmlDocument.CreateTextNode(item));
							xmlExcludes.AppendChild(xmlItem);
						}
					}
				}
				return xmlFilter;
			} 
			catch
			{
			}
			// Any failure while building yields null instead of a partial element.
			return null;
		}

		/// <summary>
		///		Restore filter item from xml.
		/// </summary>
		/// <param name="xmlFilter">The xml node describing the filter.</param>
		public void FromXml(XmlNode xmlFilter)
		{
			// Columns are restored one after another; an unknown level or column name, or a
			// missing includes or excludes element, silently stops at that point and keeps the
			// columns already restored.
			try 
			{
				if(xmlFilter == null)
					return;
				// The level name is parsed case-insensitively.
				traceLevel = (TraceLevel)Enum.Parse(typeof(TraceLevel), ((XmlElement)xmlFilter).GetAttribute("level"), true);
				XmlNodeList xmlColumns = xmlFilter.SelectNodes("columns/column");
				foreach(XmlElement xmlColumn in xmlColumns)
				{
					string attribName = xmlColumn.GetAttribute("name");
					// Includes
					FilterList ffl = new FilterList(columns[attribName]);
					XmlElement xmlIncludes = (XmlElement)xmlColumn.SelectSingleNode("includes");
					// The new list replaces the old one before its items are added, so earlier
					// items do not survive.
					this[attribName].Includes = ffl;
					ffl.Enabled = Convert.ToBoolean(xmlIncludes.GetAttribute("enabled"));
					foreach(XmlText item in xmlIncludes.SelectNodes("item/text()"))
						ffl.Add(item.Value);
					// Excludes
					FilterList ffl2 = new FilterList(columns[attribName]);
					XmlElement xmlExcludes = (XmlElement)xmlColumn.SelectSingleNode("excludes");
					this[attribName].Excludes = ffl2;
					ffl2.Enabled = Convert.ToBoolean(xmlExcludes.GetAttribute("enabled"));
					foreach(XmlText item in xmlExcludes.SelectNodes("item/text()"))
						ffl2.Add(item.Value);
				}
			} 
			catch
			{
			}
		}

		/// <summary>
		///		Recalculates the state of whether some column has any applicable filterings:
		///		<code>filterColumnsOn</code>
		/// </summary>
		internal void FilterChanged()
		{
			// filterColumnsOn is true as soon as any column is enabled; IsVisible depends on this
			// cached flag.
			foreach(string key in columns.Keys)
			{
				if(columns[key].enabled)
				{
					filterColumnsOn = true;
					return;
				}
			}
			filterColumnsOn = false;
		}

		/// <summary>
		/// Fills the filter values from an list of TraceMessages.
		/// </summary>
		/// <param name="traceMessages">The List of TraceMessages.</param>
		public void Fill(System.Collections.ICollection traceMessages)
		{
			// For each column, CurrentValues becomes the distinct values seen in the messages plus
			// the current include items, sorted. Example: PIDs 7, 12, 7 and include item 30 give
			// three entries, 7, 12 and 30.
			StringCollection filterColumNames = new StringCollection();
			filterColumNames.Add("Computer");
			filterColumNames.Add("Application");
			filterColumNames.Add("PID");
			filterColumNames.Add("ThreadId");
			filterColumNames.Add("EventId");
			filterColumNames.Add("Category");

			foreach (string filterColumnName in filterColumNames)
			{
				FilterColumn filterColumn = columns[filterColumnName];
				filterColumn.CurrentValues.Clear();
				// The collection is locked once per column while it is enumerated, so other
				// threads must lock the same SyncRoot while changing it.
				lock(traceMessages.SyncRoot)
				{
					foreach(TraceMessage traceMessage in traceMessages)
					{
						string s = traceMessage.GetValueOf(filterColumnName);
						if(!filterColumn.CurrentValues.Contains(s))
							filterColumn.CurrentValues.Add(s);
					}
				}
				// Include items that are missing from the messages are kept, so they stay
				// selectable.
				foreach(string item in filterColumn.Includes)
				{
					if(!filterColumn.CurrentValues.Contains(item))
						filterColumn.CurrentValues.Add(item);
				}
				filterColumn.CurrentValues.Sort();
			}
		}
		#endregion
	}
}
