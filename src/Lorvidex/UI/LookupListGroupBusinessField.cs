/*
 * Represents a group of lookup-list fields that share one lookup table, and searches that table as
 * the user types. Setting Value restarts a 200 ms DispatcherTimer. When the timer fires, or when
 * the group is selected, rows are loaded in one of two ways: from a CSV source, filtered in memory
 * by a case-insensitive regex, or from SQL Server with a TOP 20 LIKE query run asynchronously.
 * Loaded rows reach the Data property through the dispatcher, which raises change notifications
 * and DataChanged. Column names, search descriptions and the display name are computed lazily and
 * cached, and each new database query cancels earlier ones so only the latest result is applied.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Lorvidex.Data;
using Lorvidex.Services;
using DrabeTix.Data.Xml;
using Microsoft.Practices.Unity;
using DalmeVia.Common;

namespace Lorvidex.UI
{
	/// <summary>
	/// Single lookup list field, used when more than one
	/// lookuplist fieds have the "Table" in AlraViaDevParam pointing
	/// to the same table.
	/// </summary>
	public class LookupListGroupBusinessField : BusinessField
	{
		/// <summary>
		/// The timer is created stopped; only changes to Value start it, and OnTerminating unhooks
		/// it.
		/// </summary>
		public LookupListGroupBusinessField(IUnityContainer services, BusinessDocument parent, string tableName)
			: base(services, parent, null)
		{
			columnNames = new List<string>();
			TableName = tableName;
			DisplayName = Helper.elimJobClass(tableName);

			pollingTimer = new DispatcherTimer();
			pollingTimer.Interval = TimeSpan.FromMilliseconds(200);
			pollingTimer.Tick += OnPollingTimerTick;

			State = ViewModelState.Disabled;

			Fields.CollectionChanged += fields_CollectionChanged;
		}

		/// <summary>
		/// Keeps the layout height at one row per member field plus one, e.g. three fields give a
		/// desired height of 4.
		/// </summary>
		void fields_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			this.raster.DesiredHeight = 1 + Fields.Count;
		}

		public string TableName { get; internal set; }
		public string DisplayName { get; internal set; }

		public ObservableCollection<LookupListBusinessField> Fields { get; }=
				new ObservableCollection<LookupListBusinessField>();

		/// <summary>
		/// Returns the image of the first field that has one, or null when no field does or the
		/// group is empty.
		/// </summary>
		public override BusinessImage Image
		{
			get
			{
				foreach (var liField in Fields)
				{
					if (liField.Image != null)
					{
						return liField.Image;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Unions the zones of all fields, skipping empty ones and any with zero width or height;
		/// e.g. (0,0,10,5) and (0,10,10,5) give (0,0,10,15). With no usable zone the result is
		/// Rect.Empty.
		/// </summary>
		public override Rect Zone
		{
			get
			{
				var zone = new Rect();

				zone = Rect.Empty;

				foreach (var f in Fields)
				{
					var liZone = f.Zone;

					if (liZone.IsEmpty)
						continue;

					if (liZone.Height * liZone.Width == 0)
						continue;

					if (zone.IsEmpty)
						zone = liZone;
					else
						zone = Rect.Union(zone, liZone);
				}
				return zone;
			}
		}

		public string CsvFileName
		{
			get { return DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.CsvFileName(this.TableName); }
		}

		/// <summary>
		/// Fills columnNames from the reader's schema, one name per schema row, taking the first
		/// schema column as the name; called by ColumnNames when the list is empty.
		/// </summary>
		private void readCsvFileHeader()
		{
			using (System.Data.IDataReader dataReader = getDataReader())
			{
				foreach (System.Data.DataRow row in dataReader.GetSchemaTable().Rows)
				{
					columnNames.Add(row[0].ToString());
				}
			}
		}

		/// <summary>
		/// Builds a reader over the lookup table. In the Modeler role the CSV text comes from the
		/// project's in-memory files; otherwise a file reader opens the file named in the import
		/// settings with its code page, separator and text delimiter.
		/// </summary>
		private System.Data.IDataReader getDataReader()
		{
			System.Data.IDataReader dataReader = null;

			if (this.Document.RoleService.CurrentRole == Role.Modeler)
			{

				string tableName = this.Table.Name;
				// Maps the table name to a project file key: "JobClassA_Orders" becomes
				// "Orders.csv", and any other name gets ".csv" appended unless it already ends
				// with it in any case.
				if (tableName.StartsWith("JobClass"))
				{
					tableName = tableName.Substring(tableName.IndexOf('_', 0) + 1) + ".csv";
				}
				else
					if (!tableName.ToLower().EndsWith(".csv"))
					{
						tableName += ".csv";
					}

				string[] delim = { "\r\n" };
				char separatorChar = GetSeparator(this.Table.ImportSettings.Separator)[0];
				// Rows are split on CRLF only, project files are looked up by lower-case name, and
				// the first row is the header.
				string[] csvRows = ProjectManager.CurrentProject.ProjectFiles[tableName.ToLower()].Split(delim, StringSplitOptions.None);

				string[] colNames = csvRows[0].Split(separatorChar);
				System.Data.DataTable dataTable = new System.Data.DataTable(this.Table.Name);

				foreach (string colName in colNames)
					dataTable.Columns.Add(colName, typeof(string));

				// Each value is stored as a string under the header column at the same position.
				for (int i = 1; i < csvRows.Length; i++)
				{
					string[] values = csvRows[i].Split(separatorChar);
					System.Data.DataRow row = dataTable.NewRow();
					for (int j = 0; j < values.Length; j++)
					{
						row[colNames[j]] = values[j];
					}

					dataTable.Rows.Add(row);
				}

				dataReader = dataTable.CreateDataReader();

			}
			else
			{

				DalmeVia.Common.ImportSettings importSettings = this.Table.ImportSettings;
				dataReader = new DrabeTix.SnapMatch.Engine.FileDataReader(importSettings.FileName, importSettings.CodePage,
					 GetSeparator(importSettings.Separator), importSettings.TextDelimiter);
			}

			return dataReader;
		}

		/// <summary>
		/// An empty separator in the import settings means tab.
		/// </summary>
		string GetSeparator(string separator)
		{
			return separator == "" ? "\t" : separator;
		}

		/// <summary>
		/// True when at least one column value matches the filter pattern.
		/// </summary>
		bool toBeAdded(string[] cols, Regex filterRegex)
		{
			for (int i = 0; i < cols.Length; i++)
			{
				if (filterRegex.IsMatch(cols[i]))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Copies the column values into a new row list and appends it to the result.
		/// </summary>
		void addRow(string[] cols, List<List<string>> resultData)
		{
			List<String> tableRow = new List<string>();
			for (int i = 0; i < cols.Length; i++)
			{
				tableRow.Add(cols[i]);
			}

			resultData.Add(tableRow);
		}

		/// <summary>
		/// Loads CSV rows on the calling thread and posts the filtered result to Data through the
		/// dispatcher at DataBind priority.
		/// </summary>
		void readCsvFile()
		{
			try
			{
				List<List<string>> resultData = new List<List<string>>();

				using (System.Data.IDataReader dataReader = getDataReader())
				{
					System.Data.DataTable info = dataReader.GetSchemaTable();

					// hasFilter stays true only when every member field is empty.
					bool hasFilter = true;
					foreach (LookupListBusinessField field in Fields)
					{
						if (!String.IsNullOrEmpty(field.Value))
						{
							hasFilter = false;
						}
					}

					// Value is used as a regular expression pattern, matched case-insensitively
					// against each column.
					Regex filterRegex = new Regex(this.Value, RegexOptions.IgnoreCase);

					while (dataReader.Read())
					{
						string[] cols = new string[info.Rows.Count];
						for (int i = 0; i < cols.Length; i++)
						{
							cols[i] = dataReader.GetValue(i).ToString();
						}

						// With an empty group value, all rows are kept only when every member
						// field is also empty; otherwise none are kept. With a non-empty value, a
						// row is kept when any column matches, e.g. "ber" keeps a row containing
						// "Berlin".
						if ((this.Value == "" & hasFilter)
							 || (this.Value != "" && toBeAdded(cols, filterRegex)))
						{
							addRow(cols, resultData);
						}
					}
				}

				// Update the display on the UI thread
				base.Dispatcher.BeginInvoke(DispatcherPriority.DataBind,
					 new ThreadStart(
						  () =>
						  {
							  var localResultData = resultData;
							  this.Data = localResultData;
						  }));
			}
			catch
			{

				// Any failure while reading, including a pattern the Regex constructor rejects,
				// clears Data.
				base.Dispatcher.BeginInvoke(DispatcherPriority.DataBind,
					 new ThreadStart(
						  () =>
						  {
							  this.Data = null;
						  }));
			}
		}

		/// <summary>
		/// Verify that all fields are valid.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public override ValueVerifyResult OnVerifyValue(string value)
		{
			// Re-verifies each member with its own value and returns the first failing result; the
			// group's value is accepted only when every member passes.
			foreach (LookupListBusinessField field in this.Fields)
			{
				field.OnVerifyValue(field.Value);

				if (field.HasError)
				{
					return field.ValueVerifyResult;
				}
			}
			return new ValueVerifyResult(value, true);
		}

		/// <summary>
		/// Reports an error if any member has one. Each member's Group is cleared while its
		/// HasError is read and set back to this group afterwards.
		/// </summary>
		public override bool HasError
		{
			get
			{
				foreach (LookupListBusinessField field in this.Fields)
				{
					field.Group = null;
					bool hasError = field.HasError;
					field.Group = this;

					if (hasError)
						return hasError;
				}
				return false;
			}
		}

		/// <summary>
		/// Find the table specified by value in AlraViaDevParam. Look for the
		/// data in a file or in the database.
		/// </summary>
		public override void OnSelected()
		{
			// Note: Do not call base.OnSelected() int this class

			((BusinessDocument)this.Parent).SelectedField = this;

			// Loads lookup rows as soon as the group is selected, from CSV or the database
			// depending on the table source; with no matching table configuration nothing is
			// loaded.
			DalmeVia.Common.Table table = this.Table;
			if (table != null)
			{
				if (table.Source == DalmeVia.Common.SourceType.CSV)
				{
					readCsvFile();
				}
				else
				{
					QueryData();
				}
			}

			// Activation scripting runs for every member after loading has started.
			foreach (LookupListBusinessField field in Fields)
			{
				field.FieldActivatedScriptingExtension();
			}
		}

		/// <summary>
		/// Runs the members' deactivation scripting, then clears the document's selection only if
		/// it still points at this group.
		/// </summary>
		public override void OnDeselected()
		{
			foreach (LookupListBusinessField field in Fields)
			{
				field.FieldDeactivatedScriptingExtension();
			}

			if (((BusinessDocument)this.Parent).SelectedField == this)
			{
				((BusinessDocument)this.Parent).SelectedField = null;
			}

		}

		/// <summary>
		/// Set the confirmed flag on all fields in the group.
		/// </summary>
		public override bool IsConfirmed
		{
			// Pushes the flag to every member before storing it on the group itself.
			set
			{
				foreach (LookupListBusinessField field in this.Fields)
				{
					field.IsConfirmed = value;
				}

				base.IsConfirmed = value;
			}

			get
			{
				return base.IsConfirmed;
			}
		}


		/// <summary>
		/// Ties an in-flight SqlCommand to a cancel flag guarded by a private lock; QueryData sets
		/// the flag and OnDataCompleted and its dispatched work read it.
		/// </summary>
		private class DataThreadState
		{
			public DataThreadState(SqlCommand command)
			{
				this.SqlCommand = command;
			}

			public SqlCommand SqlCommand { get; set; }

			public void Cancel()
			{
				lock (this.lockObject)
				{
					this.canceled = true;
				}
			}

			public bool Canceled
			{
				get
				{
					lock (this.lockObject)
					{
						return this.canceled;
					}
				}
			}

			private readonly object lockObject = new object();
			public bool canceled = false;
		}

		/// <summary>
		/// Called when the polling timer goes off, meaning the user have
		/// stopped typing but keep focus in the field.
		/// </summary>
		private void OnPollingTimerTick(object sender, EventArgs e)
		{
			// The timer is stopped first so each pause in typing produces one load.
			lock (pollingTimer)
			{
				pollingTimer.Stop();

				DalmeVia.Common.Table table = this.Table;
				if (table != null)
				{
					if (table.Source == DalmeVia.Common.SourceType.CSV)
					{
						readCsvFile();
					}
					else
					{
						QueryData();
					}
				}
			}
		}

		/// <summary>
		/// Get and set the value data in the Field.
		/// </summary>
		public override string Value
		{
			get
			{
				return this.value;
			}

			// Each assignment restarts the 200 ms timer, so a load happens only after Value has
			// stayed unchanged that long; e.g. values set at 0 ms and 150 ms trigger one load at
			// about 350 ms.
			set
			{
				this.value = value;
				CanQueryData();
				SendPropertyChanged("Value");
			}
		}

		protected void CanQueryData()
		{
			lock (pollingTimer)
			{
				// Stop then Start restarts the interval from zero.
				if (pollingTimer.IsEnabled)
				{
					pollingTimer.Stop();
					pollingTimer.Start();
				}
				else
					pollingTimer.Start();
			}
		}

		/// <summary>
		/// Check if there are any Data
		/// </summary>
		public bool HasData
		{
			get
			{
				// False both when Data is null and when it holds no rows.
				return this.data != null && this.data.Count > 0;
			}
		}

		/// <summary>
		/// Get the name of the Field.
		/// </summary>
		public override string Name
		{
			// Computed once when a project is loaded: the table's CSV file name without ".csv",
			// replaced by the resource "PredefField_<model name>_<name>" when that exists. Without
			// a project it returns an empty string and caches nothing.
			get
			{
				if (null == name)
				{
					if (DalmeVia.Common.ProjectManager.Instance.CurrentProject != null)
					{
						string csvFileName = DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.CsvFileName(this.TableName);
						name = Path.GetFileName(csvFileName).Replace(".csv", "");
						string field = Lorvidex.Data.Properties.Resources.ResourceManager.GetString("PredefField_" + ((DataNode)((BusinessDocument)Parent).Model).Name + "_" + name);
						if (field != null) name = field;
						return name;
					}
					else
						return string.Empty;
				}
				else
					return name;
			}
		}

		private List<List<string>> data = new List<List<string>>();
		private string value = string.Empty;

		/// <summary>
		/// Get and set the list of data read from the database or file.
		/// </summary>
		public List<List<string>> Data
		{
			get
			{
				return this.data;
			}
			// Raises Data and HasData change notifications, then DataChanged, on every assignment,
			// including null.
			internal set
			{
				data = value;
				SendPropertyChanged("Data");
				SendPropertyChanged("HasData");
				if (DataChanged != null)
					DataChanged.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler<EventArgs> DataChanged;

		private List<DatabaseSearchDescription> searchDescriptions;

		public List<DatabaseSearchDescription> SearchDescriptions
		{
			// Built once and cached: one entry per column in ColumnNames order, with the column
			// name as caption, the member bound to that column (or null) and its index. If
			// Document is null, the empty list is cached and returned.
			get
			{
				if (this.searchDescriptions != null)
					return this.searchDescriptions;

				this.searchDescriptions = new List<DatabaseSearchDescription>();

				if (Document == null)
					return this.searchDescriptions;

				// Add new ones
				int index = 0;

				foreach (string columnName in ColumnNames)
				{
					this.searchDescriptions.Add(
						 new DatabaseSearchDescription(
							  columnName, columnName, GetColumnField(columnName),
							  index
							  ));

					index++;
				}

				return this.searchDescriptions;
			}
		}

		/// <summary>
		/// Position of the first column with exactly this name, or -1.
		/// </summary>
		public int GetColumnIndex(string name)
		{

			int index = 0;
			foreach (string colname in ColumnNames)
			{
				if (colname == name)
					return index;
				index++;
			}

			return -1;
		}

		/// <summary>
		/// scb is used only to quote identifiers; paramList is rebuilt by each QueryData call.
		/// </summary>
		SqlCommandBuilder scb = new SqlCommandBuilder();
		List<SqlParameter> paramList = new List<SqlParameter>();

		/// <summary>
		/// First member bound to the column, or null.
		/// </summary>
		private LookupListBusinessField GetColumnField(string name)
		{

			foreach (LookupListBusinessField field in Fields)
			{
				if (field.ColumnName == name)
					return field;
			}

			return null;
		}

		/// <summary>
		/// Start something in another thread, when it is ready: jump to the UI thread and invoke the function to display result.
		/// </summary>
		public List<List<string>> QueryData()
		{
			// Cancels every pending query, both its flag and its command, before starting a new
			// one, so results from older queries are dropped.
			var liList = dataThreadStates;

			lock (liList)
			{
				foreach (DataThreadState state in dataThreadStates)
				{
					state.Cancel();
					state.SqlCommand.Cancel();
				}

				dataThreadStates.Clear();
			}

			// An empty table name or value, or a table with no columns, clears Data and runs no
			// query.
			if (string.IsNullOrEmpty(TableName) || string.IsNullOrEmpty(Value) )
			{
				this.Data = null;
				return null;
			}

			if (ColumnNames.Count == 0)
			{
				this.Data = null;
				return null;
			}

			List<List<string>> resultData = null;

			StringBuilder wherecmd = new StringBuilder();
			paramList.Clear();

			// Builds one OR-joined LIKE test per configured table column, each with its own
			// parameter holding Value; e.g. columns Name and City give "[Name] LIKE '%' + @WV0 +
			// '%' OR [City] LIKE '%' + @WV1 + '%'".
			for (int i = 0; i < Table.GetColumns().Count; i++)
			{
				if (wherecmd.Length > 0)
					wherecmd.Append(" OR ");

				var param = $"@WV{i}";

				wherecmd.AppendFormat("{0} LIKE '%' + {1} + '%'",
					scb.QuoteIdentifier(Table.GetColumns()[i].Name), param);

				paramList.Add(new SqlParameter(param, Value));

			}

			// Fetches at most 20 rows, selecting the columns in ColumnNames order.
			string query = string.Format("SELECT TOP 20 {0} FROM {1} WHERE {2}",
				GetSelectNames(), scb.QuoteIdentifier(TableName),
				wherecmd.ToString());

			try
			{
				DatabaseConnection databaseConnection = ProjectManager.DatabaseConnection;

				// Without a connection the method returns and Data keeps its previous rows.
				if (databaseConnection == null)
					return null;

				if (databaseConnection.SqlConnection == null)
					return null;

				SqlCommand sqlCommand = new SqlCommand(query, databaseConnection.SqlConnection);
				SqlParameter[] parameters = paramList.ToArray();

				sqlCommand.Parameters.AddRange(parameters);

				// Register
				DataThreadState dataThreadState = new DataThreadState(sqlCommand);
				// The state is registered before execution starts so a later QueryData can cancel
				// it.
				lock (liList)
				{
					dataThreadStates.Add(dataThreadState);
				}

				AsyncCallback callback = new AsyncCallback(OnDataCompleted);
				// Returns at once; rows are read in OnDataCompleted, and errors raised while
				// starting are only logged.
				sqlCommand.BeginExecuteReader(callback, dataThreadState);
			}
			catch (Exception ex)
			{
				Logger.Debug(ex.Message);
			}

			// Query results are delivered through Data, not through this return value.
			return resultData;
		}

		/// <summary>
		/// Completes an asynchronous query: reads rows until the reader ends or the query is
		/// cancelled, then posts them to Data on the UI thread.
		/// </summary>
		private void OnDataCompleted(IAsyncResult result)
		{
			DataThreadState state = (DataThreadState)result.AsyncState;
			SqlDataReader reader = null;
			try
			{
				reader = state.SqlCommand.EndExecuteReader(result);
				List<List<string>> resultData = new List<List<string>>();

				while (!state.Canceled && reader.Read())
				{
					List<string> tableRow = new List<string>();
					string value = string.Empty;

					for (int i = 0; i < reader.FieldCount; i++)
					{
						// A cell is taken only if it is a string; numbers, dates and DB nulls
						// become null entries.
						value = reader[i] as string;
						tableRow.Add(value);
					}
					resultData.Add(tableRow);
				}

				reader.Close();

				// Update the display on the UI thread
				base.Dispatcher.BeginInvoke(DispatcherPriority.DataBind,
					 new ThreadStart(
						  () =>
						  {
							  var localState = state;
							  var localResultData = resultData;

							  // Cancellation is checked again on the UI thread, since a newer
							  // query may have started after reading finished.
							  if (!localState.Canceled)
							  {
								  this.Data = localResultData;
							  }
						  }));
			}
			catch
			{
				// A failure clears Data unless the query was cancelled by a newer one.
				base.Dispatcher.BeginInvoke(DispatcherPriority.DataBind,
					 new ThreadStart(
						  () =>
						  {
							  if (!state.Canceled)
							  {
								  this.Data = null;
							  }
						  }));
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}

		/// <summary>
		/// Comma-separated quoted column names, e.g. "[Name],[City]".
		/// </summary>
		private string GetSelectNames()
		{
			StringBuilder sb = new StringBuilder();

			foreach (string cname in ColumnNames)
			{
				if (sb.Length > 0)
					sb.Append(",");

				sb.AppendFormat("{0}", scb.QuoteIdentifier(cname));
			}

			return sb.ToString();
		}

		/// <summary>
		/// Get a list with the name of the columns in the table.
		/// </summary>
		public List<string> ColumnNames
		{
			get
			{
				// Loaded on first use: from the CSV header when the table source is CSV, otherwise
				// from the database manager, including when no table configuration matches. A null
				// result leaves the list empty, so the next access tries again.
				if (columnNames.Count == 0)
				{
					if (
						 Table != null && Table.Source == DalmeVia.Common.SourceType.CSV)
					{
						readCsvFileHeader();
					}
					else
					{
						string[] colNames = ProjectManager.DatabaseManager.GetTableColumns(this.TableName);

						if (colNames == null)
							return columnNames;

						foreach (string colname in colNames)
						{
							columnNames.Add(colname);
						}
					}
				}
				return columnNames;
			}
		}

		/// <summary>
		/// Get the table configurations.
		/// </summary>
		public DalmeVia.Common.Table Table
		{
			// Finds the configuration whose name equals TableName exactly (case-sensitive), or
			// returns null if the project, its tables or the name are missing.
			get
			{
				if (ProjectManager.CurrentProject == null ||
					 ProjectManager.CurrentProject.Project == null ||
					 ProjectManager.CurrentProject.Project.Tables == null)
					return null;

				string liName = TableName;
				if (string.IsNullOrEmpty(liName))
					return null;

				foreach (DalmeVia.Common.Table table in ProjectManager.CurrentProject.Project.Tables)
				{
					if (liName.Equals(table.Name))
						return table;
				}

				return null;
			}
		}

		/// <summary>
		/// Get the currently loaded project manager.
		/// </summary>
		public DalmeVia.Common.ProjectManager ProjectManager
		{
			// Resolved from the container on each access.
			get
			{
				return this.Services.Resolve<DalmeVia.Common.ProjectManager>();
			}
		}

		/// <summary>
		/// Stopping and unhooking the timer keeps a pending tick from loading data after
		/// termination.
		/// </summary>
		protected override void OnTerminating()
		{
			pollingTimer.Stop();
			pollingTimer.Tick -= OnPollingTimerTick;
			base.OnTerminating();
		}

		string name = null;  // Cached

		/// <summary>
		/// Timer that is used to poll if the user have stopped typing.
		/// </summary>
		private DispatcherTimer pollingTimer;

		/// <summary>
		/// Guarded by locking the list itself in QueryData.
		/// </summary>
		readonly List<DataThreadState> dataThreadStates = new List<DataThreadState>();
		private List<string> columnNames;
	}
    /// <summary>
    /// Describes one searchable column: caption, column name, bound field and column position.
    /// </summary>
    public class DatabaseSearchDescription
    {
		 public DatabaseSearchDescription(string caption, string columnName, BusinessField field, int index)
		 {
			 ColumnName = columnName;
			 Caption = caption;
			 Field = field;
			 Index = index;
		 }

		 public string Caption { get; internal set; }
		 public string ColumnName { get; internal set; }
		 public BusinessField Field { get; internal set; }
		 public int Index { get; internal set; }
	 }
}
