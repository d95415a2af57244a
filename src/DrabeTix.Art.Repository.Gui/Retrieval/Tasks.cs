/*
 * Queries a SQL Server document repository and turns the results into tables for display.
 * GetVariableFieldNames lists the distinct field names used by one application's documents,
 * optionally for one document type, and folds multi-part names to their first part. QueryData
 * validates its settings and collects the visible document and field columns. It then builds a
 * parameterized SELECT over Documents, left-joined to Fields, and fills a DataTable. Rows outside
 * any date range are dropped in memory, and the one-row-per-field result is folded into one row
 * per document. The only shared state is the name under which filled tables are stored.
 */
using System;
using System.Globalization;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DrabeTix.Art.Repository.Implementation;

namespace DrabeTix.Art.Repository.Gui.Retrieval
{
	public sealed class Tasks
	{
		/// <summary>
		/// Name under which the data adapter stores the filled table in its DataSet, and under
		/// which the table is read back.
		/// </summary>
		private static string resultTableName = "result";

		/// <summary>
		/// All members are static, so the private constructor keeps the class from being
		/// instantiated.
		/// </summary>
		private Tasks() {}

		/// <summary>
		/// An empty document type means no type filter, so this returns field names across all
		/// document types of the application.
		/// </summary>
		public static StringCollection GetVariableFieldNames(Settings settings)
		{
			return Tasks.GetVariableFieldNames(settings, "");
		}

		/// <summary>
		/// Passes an empty document type, which leaves both the DocType condition and its parameter
		/// out of the query.
		/// </summary>
		public static DataTable QueryData(Settings settings, FixedSettings fixedSettings, VariableSettings variableSettings)
		{
			return Tasks.QueryData(settings, fixedSettings, variableSettings, "");
		}

		/// <summary>
		/// Returns the distinct raw field names of every document that belongs to the repository's
		/// application, sorted by name.
		/// </summary>
		private static DataTable GetFieldNamesDataTable(Settings settings)
		{
            using (SqlConnection connection = new SqlConnection(Helper.BuildDatabaseConnectionString(settings.ComputerName, settings.InstanceName, settings.LoginUser, settings.LoginPassword, settings.DatabaseName)))
			{
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.Connection = connection;
                    try
                    {
                        connection.Open();
                        // The application id is resolved over the same open command, which is then
                        // reused for the field-name query that filters on that id.
                        int applicationId = DatabaseProceduresV3.GetApplicationId(command, settings.RepositoryName, settings.RepositoryMode);
                        string sql = "SELECT DISTINCT Fields.FieldName FROM Fields INNER JOIN Documents ON Fields.DocumentID = Documents.DocumentID \r\n                        where ApplicationID = @ApplicationID ORDER BY Fields.FieldName";
                        command.CommandText = sql;
                        command.CommandType = CommandType.Text;
                        SqlParameter paramApplicationId = new SqlParameter("@ApplicationID", SqlDbType.Int);
                        paramApplicationId.Value = applicationId;
                        command.Parameters.Add(paramApplicationId);

                        DataTable dataTable = RetrieveDataTable(connection, command);
                        return dataTable;
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
		}

		/// <summary>
		/// Fills a fresh DataSet through the given command and returns the table stored under
		/// resultTableName.
		/// </summary>
		private static DataTable RetrieveDataTable(SqlConnection connection, SqlCommand command)
		{
			SqlDataAdapter dataAdapter = new SqlDataAdapter();
			dataAdapter.SelectCommand = command;
			DataSet dataSet = new DataSet();
			dataAdapter.Fill(dataSet, resultTableName);
			return dataSet.Tables[resultTableName];
		}

		/// <summary>
		/// The Fields join and its two columns are added only when field columns are visible, so
		/// without them each document yields exactly one row. Date-range settings are not turned
		/// into SQL: CreateSqlWhere collects them into settingsDateRange, and ApplyDataRanges
		/// applies them after the fill.
		/// </summary>
		private static string CreateSqlStatement(ref List<ColumnSettings> settingsDateRange, List<ColumnSettings> documentColumnSettingsVisible, List<ColumnSettings> fieldsColumnSettingsVisible, string documentType, List<SqlParameter> whereParameters)
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("SELECT ");
			builder.Append(CreateSqlColumns(documentColumnSettingsVisible, fieldsColumnSettingsVisible));
			builder.Append(" FROM Documents");
			if (fieldsColumnSettingsVisible.Count > 0)
			{
				builder.Append(" LEFT OUTER JOIN Fields ON Fields.DocumentID = Documents.DocumentID");
			}
			builder.Append(CreateSqlWhere(documentColumnSettingsVisible, ref settingsDateRange, documentType, whereParameters));
			// Ordering by DocumentID keeps all rows of one document adjacent, which
			// CreateResultTable relies on to detect where a document ends.
			builder.Append(" ORDER BY Documents.DocumentID ASC");
			if (fieldsColumnSettingsVisible.Count > 0)
			{
				builder.Append(", Fields.FieldName ASC");
			}
			return builder.ToString();
		}

		/// <summary>
		/// Column order here fixes the positions CreateResultTable reads: document columns in list
		/// order, then FieldName, then FieldValueRaw. With three visible document columns,
		/// FieldName is at index 3 and FieldValueRaw at 4.
		/// </summary>
		private static string CreateSqlColumns(List<ColumnSettings> documentColumnSettingsVisible, List<ColumnSettings> fieldsColumnSettingsVisible)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < documentColumnSettingsVisible.Count; i++)
			{
				ColumnSettings columnSetting = documentColumnSettingsVisible[i];
				if (builder.Length > 0)
				{
					builder.Append(", ");
				}
				builder.Append("Documents.");
				builder.Append(columnSetting.Name);
			}
			if (fieldsColumnSettingsVisible.Count > 0)
			{
				builder.Append(", Fields.FieldName");
				builder.Append(", Fields.FieldValueRaw");
			}
			return builder.ToString();
		}

		/// <summary>
		/// Builds the WHERE clause and fills whereParameters for the string equality filters.
		/// Settings are matched by exact runtime type, so any other ColumnSettings type, including
		/// a subclass, raises InvalidCastException.
		/// </summary>
		private static string CreateSqlWhere(List<ColumnSettings> documentColumnSettingsVisible, ref List<ColumnSettings> settingsDateRange, string documentType, List<SqlParameter> whereParameters)
		{
			StringBuilder builder = new StringBuilder();
			// The builder starts with the ApplicationID condition, so its length is never zero
			// afterwards and every later condition is joined with AND.
			builder.Append(" WHERE ApplicationID = @ApplicationID ");
			for (int i = 0; i < documentColumnSettingsVisible.Count; i++)
			{
				ColumnSettings columnSettings = documentColumnSettingsVisible[i];
				Type type = columnSettings.GetType();
				if (type == typeof(ColumnSettingsDateRange))
				{
					// A date range without a DateTimeRange is ignored entirely; one with a range
					// is deferred to in-memory filtering.
					if (((ColumnSettingsDateRange) columnSettings).DateTimeRange != null)
					{
						settingsDateRange.Add(columnSettings);
					}
				}
				else if (type == typeof(ColumnSettingsPositiveIntRange))
				{
					ColumnSettingsPositiveIntRange settingsPositiveIntRange = (ColumnSettingsPositiveIntRange) columnSettings;
					if (settingsPositiveIntRange.PositiveIntRange != null)
					{
						if (builder.Length == 0)
						{
							builder.Append(" WHERE ");
						}
						else
						{
							builder.Append(" AND ");
						}
						builder.Append("Documents.");
						builder.Append(columnSettings.Name);
						builder.Append(" >= ");
						// Both bounds are inclusive, so From 5 and Till 10 keeps the values 5
						// through 10.
						builder.Append(settingsPositiveIntRange.PositiveIntRange.From.ToString());
						builder.Append(" AND Documents.");
						builder.Append(columnSettings.Name);
						builder.Append(" <= ");
						builder.Append(settingsPositiveIntRange.PositiveIntRange.Till.ToString());
					}
				}
				else if (type == typeof(ColumnSettingsStringEqualTo))
				{
					ColumnSettingsStringEqualTo settingsStringEqualTo = (ColumnSettingsStringEqualTo) columnSettings;
					if (settingsStringEqualTo.EqualTo != null)
					{
						if (builder.Length == 0)
						{
							builder.Append(" WHERE ");
						}
						else
						{
							builder.Append(" AND ");
						}
						// The loop index keeps each parameter name unique; for example, the fourth
						// visible document column gets @equalTo3.
						string paramName = "@equalTo" + i.ToString(CultureInfo.InvariantCulture);
						builder.Append("Documents.");
						builder.Append(columnSettings.Name);
						builder.Append(" = ");
						builder.Append(paramName);
						SqlParameter paramEqualTo = new SqlParameter(paramName, SqlDbType.NVarChar);
						paramEqualTo.Value = settingsStringEqualTo.EqualTo;
						whereParameters.Add(paramEqualTo);
					}
				}
				else
				{
					throw new System.InvalidCastException("DataDisplay.CreateSqlWhere: UnknownType: " + columnSettings.GetType().ToString());
				}
			}

			// QueryData adds the matching documentType parameter under the same non-empty
			// condition, so the two checks must stay in step.
			if (documentType != "")
			{
				if (builder.Length == 0)
				{
					builder.Append(" WHERE ");
				}
				else
				{
					builder.Append(" AND ");
				}
				builder.Append("Documents.DocType = @documentType ");
			}

			return builder.ToString();
		}

		/// <summary>
		/// Removes fetched rows whose date column lies outside a requested range. The fill returns
		/// one row per document and field pair, and the date is a Documents column. So all rows of
		/// one document share the value and are kept or removed together.
		/// </summary>
		private static void ApplyDataRanges(List<ColumnSettings> settingsDateRange, DataTable dataTable)
		{
			if ((settingsDateRange.Count == 0) || (dataTable.Rows.Count == 0))
				return;

			foreach (ColumnSettingsDateRange setting in settingsDateRange)
			{
				// The column is found by caption, which after the fill equals the selected column
				// name, the same Name that CreateSqlColumns wrote after "Documents.".
				int colId = -1;
				for (int i = 0; i < dataTable.Columns.Count; i++)
				{
					if (dataTable.Columns[i].Caption == setting.Name)
					{
						colId = i;
						break;
					}
				}
				// Walking backwards lets RemoveAt delete the current row without shifting rows not
				// yet visited.
				for (int i = dataTable.Rows.Count-1; i >= 0; i--)
				{
					DataRow row = dataTable.Rows[i];
					if (row.ItemArray[colId] != null && row.ItemArray[colId] != DBNull.Value)
					{
						// A part that does not parse as a number raises FormatException, which is
						// swallowed, so the row is kept. Values of any length other than 14 or 19
						// are also kept unfiltered.
						try
						{
							DateTime dateTime;
							string dateTimeString = (string) row.ItemArray[colId];
							// In a 14-character value, digits 0-3 are the year and 4-5 the month,
							// followed by day, hour, minute and second in two digits each.
							if (dateTimeString.Length == 14)
							{
								dateTime = new DateTime (System.Int32.Parse(dateTimeString.Substring(0, 4)), // year
											 System.Int32.Parse(dateTimeString.Substring(4, 2)), // month
											 System.Int32.Parse(dateTimeString.Substring(6, 2)), // day
											 System.Int32.Parse(dateTimeString.Substring(8, 2)), // hour
											 System.Int32.Parse(dateTimeString.Substring(10, 2)), // minute
											 System.Int32.Parse(dateTimeString.Substring(12, 2)) // second
											 );

								// dateTime is in current row
								if ((dateTime < setting.DateTimeRange.From) || (dateTime > setting.DateTimeRange.Till))
									dataTable.Rows.RemoveAt(i);
							}
							else if (dateTimeString.Length == 19)
							{
								DateTime dateTime2;
								// A space at index 8 marks the time-first layout HH:mm:ss
								// dd.MM.yyyy, with the day at 9, month at 12 and year at 15.
								// Otherwise the text is read as yyyy-MM-dd HH:mm:ss by fixed
								// positions. In both branches the separator characters are not
								// checked.
								if (dateTimeString.Substring(8, 1) == " ")
								{
									dateTime2 = new DateTime (System.Int32.Parse(dateTimeString.Substring(15, 4)), // year
												  System.Int32.Parse(dateTimeString.Substring(12, 2)), // month
												  System.Int32.Parse(dateTimeString.Substring(9, 2)), // day
												  System.Int32.Parse(dateTimeString.Substring(0, 2)), // hour
												  System.Int32.Parse(dateTimeString.Substring(3, 2)), // minute
												  System.Int32.Parse(dateTimeString.Substring(6, 2)) // second
												  );

									// dateTime2 is in current row
									if ((dateTime2 < setting.DateTimeRange.From) || (dateTime2 > setting.DateTimeRange.Till))
										dataTable.Rows.RemoveAt(i);
								}
								else
								{
									DateTime dateTime3 = new DateTime (System.Int32.Parse(dateTimeString.Substring(0, 4)), // year
												  System.Int32.Parse(dateTimeString.Substring(5, 2)), // month
												  System.Int32.Parse(dateTimeString.Substring(8, 2)), // day
												  System.Int32.Parse(dateTimeString.Substring(11, 2)), // hour
												  System.Int32.Parse(dateTimeString.Substring(14, 2)), // minute
												  System.Int32.Parse(dateTimeString.Substring(17, 2)) // second
												  );

									// dateTime3 is in current row
									if ((dateTime3 < setting.DateTimeRange.From) || (dateTime3 > setting.DateTimeRange.Till))
										dataTable.Rows.RemoveAt(i);
								}
							}
						}
						catch (FormatException)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Pivots the fetched rows into one result row per document. Result columns are named "0",
		/// "1" and so on in visible order, document columns first, each captioned with its
		/// DisplayName. Positive integer ranges get Int32 columns; all other settings get string
		/// columns.
		/// </summary>
		private static DataTable CreateResultTable(DataRowCollection rows, List<ColumnSettings> documentColumnSettingsVisible, List<ColumnSettings> fieldsColumnSettingsVisible)
		{
			DataTable resultTable = new DataTable();

			int resultColCounter = -1;
			for (int i = 0; i < documentColumnSettingsVisible.Count; i++)
			{
				ColumnSettings columnSetting = documentColumnSettingsVisible[i];
				if (columnSetting.GetType() == typeof(ColumnSettingsPositiveIntRange))
				{
					DataColumn newCol =
						new DataColumn((++resultColCounter).ToString(), typeof(System.Int32));
					newCol.Caption = columnSetting.DisplayName;
					resultTable.Columns.Add(newCol);
				}
				else
				{
					DataColumn newCol =
						new DataColumn((++resultColCounter).ToString(), typeof(string));
					newCol.Caption = columnSetting.DisplayName;
					resultTable.Columns.Add(newCol);
				}
			}
			for (int i = 0; i < fieldsColumnSettingsVisible.Count; i++)
			{
				ColumnSettings columnSetting = fieldsColumnSettingsVisible[i];
				if (columnSetting.GetType() == typeof(ColumnSettingsPositiveIntRange))
				{
					DataColumn newCol =
						new DataColumn((++resultColCounter).ToString(), typeof(System.Int32));
					newCol.Caption = columnSetting.DisplayName;
					resultTable.Columns.Add(newCol);
				}
				else
				{
					DataColumn newCol =
						new DataColumn((++resultColCounter).ToString(), typeof(string));
					newCol.Caption = columnSetting.DisplayName;
					resultTable.Columns.Add(newCol);
				}
			}

			// These indexes address the fetched rows in the layout CreateSqlColumns fixed: the
			// document id first, then FieldName and FieldValueRaw right after the document
			// columns.
			int ixDocId = 0;
			int ixFieldName = documentColumnSettingsVisible.Count;
			int ixFieldValue = documentColumnSettingsVisible.Count+1;

			// The null check on resultRow, not this sentinel, is what forces a new row on the
			// first fetched row.
			int docId = System.Int32.MinValue;
			DataRow resultRow = null;
			Dictionary<string, int> tableRowCounts = new Dictionary<string,int>();

			foreach (DataRow row in rows)
			{
				int sqlDocId = ((int) row.ItemArray[ixDocId]);
				// A change of DocumentID ends the previous document, which EndDocument flushes; on
				// the first row resultRow is null and EndDocument does nothing. The per-document
				// line counts are reset for each new document.
				if ((resultRow == null) || (sqlDocId != docId))
				{
					resultRow = EndDocument(documentColumnSettingsVisible, fieldsColumnSettingsVisible, resultTable, resultRow, tableRowCounts);

					docId = sqlDocId;
					resultRow = resultTable.NewRow();
					// Column 0 always holds the document id, because QueryData adds DocIdSettings
					// first whatever its Show flag.
					resultRow[0] = sqlDocId.ToString();
					tableRowCounts = new Dictionary<string, int>();
				}

				// Document values start at index 1 because column 0 was already written. They are
				// copied again from every field row of the same document, and come out the same
				// each time.
				for (int i = 1; i < documentColumnSettingsVisible.Count; i++)
				{
					ColumnSettings setting = documentColumnSettingsVisible[i];
					string sqlValue = row.ItemArray[i].ToString().Trim();

					// Every entry after DocId was added only when its Show was true, so the check
					// at index 5 passes whenever more than five document columns are visible. With
					// all seven visible, index 5 is LastUsageDate.
					if ((setting.Name == "DocState") && (sqlValue == "active"))
					{
						if (documentColumnSettingsVisible.Count > 5)
						{
							if (documentColumnSettingsVisible[5].Show)
							{
								// DocState = active is displayed as confirmed.
								sqlValue = "confirmed";
							}
						}
					}

					if (setting.GetType() == typeof(ColumnSettingsDateRange))
					{
						// Dates that parse are rewritten in the current culture's short date and
						// time. Text that ParseDateString cannot read comes back as
						// DateTime.MinValue and is shown unchanged.
						DateTime dateTime = ParseDateString(sqlValue);
						if (dateTime != DateTime.MinValue)
						{
							sqlValue = dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString();
						}
					}
					else if (setting.GetType() == typeof(ColumnSettingsPositiveIntRange))
					{
						// An empty value, including a NULL turned into "" by ToString, becomes 0,
						// because an empty string cannot be stored in the Int32 column.
						if (sqlValue == "")
							sqlValue = "0";
					}
					resultRow[i] = sqlValue;
				}

				if (fieldsColumnSettingsVisible.Count > 0)
				{
					string sqlFieldName = row.ItemArray[ixFieldName].ToString().Trim();
					// A name without the degree sign is a plain field, whose value goes into its
					// matching result column. A document without fields comes from the outer join
					// with a null FieldName; this becomes "" and normally matches no field column.
					string[] fieldNameParts = sqlFieldName.Split('°');
					if (fieldNameParts.Length == 1)
					{
						int resultCol = GetResultTableColForField(sqlFieldName, documentColumnSettingsVisible, fieldsColumnSettingsVisible);
						if (resultCol != -1)
						{
							string sqlFieldValue = row.ItemArray[ixFieldValue].ToString().Trim();
							resultRow[resultCol] = sqlFieldValue;
						}
					}
					else
					{
						// A multi-part name supplies the field name as its first part and a
						// numeric line number as its third part, so at least three parts are
						// expected. Only the highest line per field is kept, and the part values
						// themselves are not shown.
						string fieldName = fieldNameParts[0];
						int fieldLine = System.Int32.Parse(fieldNameParts[2]);
						if (!tableRowCounts.ContainsKey(fieldName))
						{
							tableRowCounts.Add(fieldName, fieldLine);
						}
						else
						{
							if (fieldLine > tableRowCounts[fieldName])
							{
								tableRowCounts[fieldName] = fieldLine;
							}
						}
					}
				}
			}

			// The loop leaves the last document open, so it is flushed here. With no fetched rows,
			// resultRow is still null and nothing is added.
			resultRow = EndDocument(documentColumnSettingsVisible, fieldsColumnSettingsVisible, resultTable, resultRow, tableRowCounts);

			return resultTable;
		}

		/// <summary>
		/// Finishes one result row: writes the line counts of multi-part fields, then adds the row
		/// only if it passes the field equality filters. It returns null, which the caller assigns
		/// to resultRow so the next document starts fresh.
		/// </summary>
		private static DataRow EndDocument(List<ColumnSettings> documentColumnSettingsVisible,
			List<ColumnSettings> fieldsColumnSettingsVisible, DataTable resultTable, DataRow currResultRow, Dictionary<string, int> tableRowCounts)
		{
			if (currResultRow != null)
			{
				if (tableRowCounts != null)
				{
					foreach (KeyValuePair<string, int> kvp in tableRowCounts)
					{
						int resultCol = GetResultTableColForField(kvp.Key, documentColumnSettingsVisible, fieldsColumnSettingsVisible);
						if (resultCol != -1)
						{
							// Line numbers count from zero, so a highest line of 3 is shown as "4
							// rows". This text overwrites any plain value already written to that
							// column.
							string value = string.Format("{0} rows", kvp.Value + 1);
							currResultRow[resultCol] = value;
						}
					}
				}

				if (IsWithinFieldsFilter(currResultRow, documentColumnSettingsVisible, fieldsColumnSettingsVisible))
				{
					resultTable.Rows.Add(currResultRow);
				}

				currResultRow = null;
			}
			return currResultRow;		
		}

		/// <summary>
		/// Converts repository date text to a DateTime. It returns DateTime.MinValue when the
		/// length is neither 14 nor 19, or when a part is not numeric.
		/// </summary>
		private static DateTime ParseDateString(string str)
		{
			try
			{
				if (str.Length == 14)
				{
					DateTime dateTime = new DateTime (System.Int32.Parse(str.Substring(0, 4)), // year
									  System.Int32.Parse(str.Substring(4, 2)), // month
									  System.Int32.Parse(str.Substring(6, 2)), // day
									  System.Int32.Parse(str.Substring(8, 2)), // hour
									  System.Int32.Parse(str.Substring(10, 2)), // minute
									  System.Int32.Parse(str.Substring(12, 2)) // second
									  );

					return dateTime;
				}
				else if (str.Length == 19)
				{
					// With 19 characters, a T at index 10 selects yyyy-MM-ddTHH:mm:ss. Anything
					// else is read in the time-first layout HH:mm:ss dd.MM.yyyy.
					if (str.Substring(10, 1) == "T")
					{
						DateTime dateTime = new DateTime (System.Int32.Parse(str.Substring( 0, 4)),  // year
										  System.Int32.Parse(str.Substring( 5, 2)),  // month
										  System.Int32.Parse(str.Substring( 8, 2)),  // day
										  System.Int32.Parse(str.Substring(11, 2)),  // hour
										  System.Int32.Parse(str.Substring(14, 2)),  // minute
										  System.Int32.Parse(str.Substring(17, 2))); // second

						return dateTime;
					}
					else
					{
						DateTime dateTime = new DateTime (System.Int32.Parse(str.Substring(15, 4)), // year
									  System.Int32.Parse(str.Substring(12, 2)), // month
									  System.Int32.Parse(str.Substring( 9, 2)), // day
									  System.Int32.Parse(str.Substring( 0, 2)), // hour
									  System.Int32.Parse(str.Substring( 3, 2)), // minute
									  System.Int32.Parse(str.Substring( 6, 2))  // second
									  );

						return dateTime;
					}
				}
			}
			catch (FormatException)
			{
			}
			return DateTime.MinValue;
		}

		/// <summary>
		/// Maps a field name to its result column by comparing it, ignoring case, with the visible
		/// field settings. The first match wins, and -1 means the field is not shown. With three
		/// document columns, the second visible field maps to column 4.
		/// </summary>
		private static int GetResultTableColForField(string fieldName, List<ColumnSettings> documentColumnSettingsVisible, List<ColumnSettings> fieldsColumnSettingsVisible) 
		{
			string fieldNameLower = fieldName.ToLower();
			for (int i = 0; i < fieldsColumnSettingsVisible.Count; i++)
			{
				if (fieldsColumnSettingsVisible[i].Name.ToLower() == fieldNameLower)
				{
					return documentColumnSettingsVisible.Count + i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Field filters are checked here, after pivoting, because each field value arrives in its
		/// own joined row. Every visible field setting is cast to ColumnSettingsStringEqualTo. A
		/// row fails when a filtered column is null or differs ignoring case, so a document lacking
		/// that field is excluded.
		/// </summary>
		private static bool IsWithinFieldsFilter(DataRow resultRow, 
			List<ColumnSettings> documentColumnSettingsVisible, List<ColumnSettings> fieldsColumnSettingsVisible)
		{
			for (int i = 0; i < fieldsColumnSettingsVisible.Count; i++)
			{
				ColumnSettingsStringEqualTo settings = (ColumnSettingsStringEqualTo) fieldsColumnSettingsVisible[i];
				if (settings.EqualTo != null)
				{
					int colNo = documentColumnSettingsVisible.Count + i;
					if (resultRow.IsNull(colNo))
						return false;
					
					// For multi-part fields, the compared text is the "N rows" summary that
					// EndDocument wrote.
					if (((string) resultRow[colNo]).ToLower() != settings.EqualTo.ToLower())
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Validates the settings, then returns each field name once. Multi-part names are reduced
		/// to their first part, so all entries of one such field show up as a single name.
		/// </summary>
		public static StringCollection GetVariableFieldNames(Settings settings, string documentType)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			if (settings.ComputerName == null)
			{
				throw new ArgumentOutOfRangeException("settings", "ComputerName must not be null.");
			}
			if (settings.ComputerName.Length == 0)
			{
				throw new ArgumentOutOfRangeException("settings", "ComputerName must not be empty.");
			}
			if (settings.InstanceName == null)
			{
				throw new ArgumentOutOfRangeException("settings", "InstanceName must not be null.");
			}
			if (settings.DatabaseName == null)
			{
				throw new ArgumentOutOfRangeException("settings", "settings.RepositoryName must not be null.");
			}
			if (settings.DatabaseName.Length == 0)
			{
				throw new ArgumentOutOfRangeException("settings", "RepositoryName must not be empty.");
			}
			if (documentType == null)
			{
				throw new ArgumentOutOfRangeException("documentType", "documentType must not be null.");
			}

			StringCollection list = new StringCollection();

			DataTable dataTable;
			if (documentType == "")
			{
				dataTable = GetFieldNamesDataTable(settings);
			}
			else
			{
				dataTable = GetFieldNamesDataTable(settings, documentType);
			}
			if (dataTable != null)
			{
				foreach (DataRow row in dataTable.Rows)
				{
					string fieldName = row[0].ToString().Trim();
					string[] fieldNameParts = fieldName.Split('°');
					// Plain names are unique thanks to SELECT DISTINCT and are added directly.
					// Multi-part names need the Contains check, because many of them share the
					// same first part.
					if (fieldNameParts.Length == 1)
					{
						list.Add(fieldName);
					}
					else
					{
						fieldName = fieldNameParts[0];
						if (!list.Contains(fieldName))
						{
							list.Add(fieldName);
						}
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Same query as the all-types overload, but restricted to one DocType, which is passed as
		/// an NVarChar parameter.
		/// </summary>
		private static DataTable GetFieldNamesDataTable(Settings settings, string documentType)
		{
            using (SqlConnection connection = new SqlConnection(Helper.BuildDatabaseConnectionString(settings.ComputerName, settings.InstanceName, settings.LoginUser, settings.LoginPassword, settings.DatabaseName)))
            {
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.Connection = connection;
                    try
                    {
                        connection.Open();
                        int applicationId = DatabaseProceduresV3.GetApplicationId(command, settings.RepositoryName, settings.RepositoryMode);
                        command.CommandText = "SELECT DISTINCT Fields.FieldName FROM Fields inner join Documents on \r\n                            Fields.DocumentID = Documents.DocumentID \r\n                            where Documents.DocType = @documentType \r\n                            AND ApplicationID = @ApplicationID\r\n                            ORDER BY Fields.FieldName";
                        command.CommandType = CommandType.Text;
                        SqlParameter paramDocType = new SqlParameter("documentType", SqlDbType.NVarChar);
                        paramDocType.Value = documentType;
                        command.Parameters.Add(paramDocType);

                        SqlParameter paramApplicationId = new SqlParameter("@ApplicationID", SqlDbType.Int);
                        paramApplicationId.Value = applicationId;
                        command.Parameters.Add(paramApplicationId);

                        DataTable dataTable = RetrieveDataTable(connection, command);
                        return dataTable;
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
        }

		/// <summary>
		/// Validates every input, then runs the query and pivot and returns one row per document
		/// that passes all filters. An empty documentType means no type filter.
		/// </summary>
		public static DataTable QueryData(Settings settings, FixedSettings fixedSettings, VariableSettings variableSettings, string documentType)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}
			if (settings.ComputerName == null)
			{
				throw new ArgumentNullException("settings.ComputerName");
			}
			if (settings.ComputerName.Length == 0)
			{
				throw new ArgumentOutOfRangeException("settings.ComputerName", "Computername must not be empty.");
			}
			if (settings.InstanceName == null)
			{
				throw new ArgumentNullException("settings.InstanceName");
			}
			if (settings.RepositoryName == null)
			{
				throw new ArgumentNullException("settings.RepositoryName");
			}
			if (settings.DatabaseName == null)
			{
				throw new ArgumentNullException("settings.DatabaseName");
			}
			if (settings.DatabaseName.Length == 0)
			{
				throw new ArgumentOutOfRangeException("settings.DatabaseName", "DatabaseName must not be empty.");
			}
			if (fixedSettings == null)
			{
				throw new ArgumentNullException("fixedSettings");
			}
			if (variableSettings == null)
			{
				throw new ArgumentNullException("variableSettings");
			}
			if (documentType == null)
			{
				throw new ArgumentNullException("documentType");
			}

			// DocId always comes first, because CreateResultTable reads and groups on the document
			// id in column 0. The order of the optional columns fixes their positions, including
			// index 5 used by the DocState rule.
			List<ColumnSettings> documentColumnSettingsVisible = new List<ColumnSettings>();
			documentColumnSettingsVisible.Add(fixedSettings.DocIdSettings);
			if (fixedSettings.CreationDateSettings.Show)
			{
				documentColumnSettingsVisible.Add(fixedSettings.CreationDateSettings);
			}
			if (fixedSettings.NameSettings.Show)
			{
				documentColumnSettingsVisible.Add(fixedSettings.NameSettings);
			}
			if (fixedSettings.DocStateSettings.Show)
			{
				documentColumnSettingsVisible.Add(fixedSettings.DocStateSettings);
			}
			if (fixedSettings.DocTypeSettings.Show)
			{
				documentColumnSettingsVisible.Add(fixedSettings.DocTypeSettings);
			}
			if (fixedSettings.LastUsageDateSettings.Show)
			{
				documentColumnSettingsVisible.Add(fixedSettings.LastUsageDateSettings);
			}
			if (fixedSettings.UsageCountSettings.Show)
			{
				documentColumnSettingsVisible.Add(fixedSettings.UsageCountSettings);
			}
			List<ColumnSettings> fieldsColumnSettingsVisible = new List<ColumnSettings>();
			// Only shown variable columns take part; hidden ones are neither displayed nor
			// filtered on.
			foreach (ColumnSettings columnSettings in variableSettings.ColumnSettingsArray)
			{
				if (columnSettings.Show)
				{
					fieldsColumnSettingsVisible.Add(columnSettings);
				}
			}

			using (SqlConnection connection = new SqlConnection(Helper.BuildDatabaseConnectionString(settings.ComputerName, settings.InstanceName, settings.LoginUser, settings.LoginPassword, settings.DatabaseName)))
			{
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.Connection = connection;
                    command.CommandType = CommandType.Text;
                    try
                    {
                        connection.Open();

                        // Resolved once over the open command; its value fills the @ApplicationID
                        // parameter that every generated WHERE clause starts with.
                        int applicationId = DatabaseProceduresV3.GetApplicationId(command, settings.RepositoryName, settings.RepositoryMode);

                        List<ColumnSettings> settingsDateRange = new List<ColumnSettings>();
                        List<SqlParameter> whereParameters = new List<SqlParameter>();
                        // CreateSqlStatement fills settingsDateRange and whereParameters as side
                        // effects, so both lists are only complete after this call.
                        command.CommandText = CreateSqlStatement(ref settingsDateRange, documentColumnSettingsVisible, fieldsColumnSettingsVisible, documentType, whereParameters);
                        foreach (SqlParameter whereParameter in whereParameters)
                        {
                            command.Parameters.Add(whereParameter);
                        }

                        if (documentType != "")
                        {
                            SqlParameter paramDocType = new SqlParameter("documentType", SqlDbType.NVarChar);
                            paramDocType.Value = documentType;
                            command.Parameters.Add(paramDocType);
                        }

                        SqlParameter paramApplicationId = new SqlParameter("@ApplicationID", SqlDbType.Int);
                        paramApplicationId.Value = applicationId;
                        command.Parameters.Add(paramApplicationId);

                        SqlDataAdapter dataAdapter = new SqlDataAdapter();
                        dataAdapter.SelectCommand = command;
                        DataSet dataSet = new DataSet();
                        dataAdapter.Fill(dataSet, resultTableName);

                        DataTable dataTable = dataSet.Tables[resultTableName];
                        // Date ranges are applied after the fill and before pivoting, so removed
                        // rows never reach CreateResultTable.
                        if (settingsDateRange.Count > 0)
                        {
                            ApplyDataRanges(settingsDateRange, dataTable);
                        }

                        DataTable resultTable = CreateResultTable(dataTable.Rows, documentColumnSettingsVisible, fieldsColumnSettingsVisible);

                        return resultTable;
                    }
                    finally
                    {
                        connection.Close();
                    }
                }
            }
		}
	}
}
