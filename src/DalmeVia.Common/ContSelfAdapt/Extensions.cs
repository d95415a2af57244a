/*
 * Provides reflection and raw-SQL helpers so that any LINQ to SQL table can be handled the same
 * way regardless of its entity type. GetTableName and GetIDFieldName choose the table and
 * key-column names for each entity type. QuoteDBObjectName brackets those names, and DeleteByID
 * and DeleteByIDs splice them into DELETE statements run through the table's DataContext rather
 * than through SubmitChanges. GetIDFieldValue and SetIDFieldValue use that same key name as a
 * property name, so the key mapping must agree with the entity classes. TableItemCopyFields copies
 * public property values between two entities of one type.
 */
namespace ContSelfAdapt
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Linq;

	/// <summary>
	/// Extends the code for the DataContext class so it enables employing the generic paradigm when
	/// handling the tables within the database.
	/// </summary>
	public static class Extensions
    {
        /// <summary>
        /// Copies properties of specified instance to another specified instance excluding fields
        /// listed as names to skip.
        /// </summary>
        /// <param name="from">Instance to copy properties from.</param>
        /// <param name="to">Instance to copy properties to.</param>
        /// <param name="skipFieldNames">List of field (property) names to exclude from copying.</param>
        /// <typeparam name="T">INotifyPropertyChanged.</typeparam>
        public static void TableItemCopyFields<T>(T from, T to, params string[] skipFieldNames)
            where T : class, INotifyPropertyChanging, INotifyPropertyChanged
        {
            // Properties come from the static type T, so members declared only on a derived
            // runtime type of from or to are not copied.
            Type type = typeof(T);

            // Copy properties of specified instance to another specified instance.
            foreach (var property in type.GetProperties())
            {
                // Needs to copy field.
                if (skipFieldNames == null || skipFieldNames.Length == 0 || !skipFieldNames.Contains(property.Name))
                {
                    // Copy its value.
                    var copyTo = type.GetProperty(property.Name);
                    if (copyTo != null)
                    {
                        // The value goes through the property setter, so on entities like FB_Param
                        // a differing value raises the change notifications.
                        copyTo.SetValue(to, property.GetValue(from, null), null);
                    }
                }
            }
        }

        /// <summary>
        /// FB_TempPool maps to the plural FB_TempPools; every other entity uses its class name,
        /// e.g. Table&lt;FB_Param&gt; gives FB_Param.
        /// </summary>
        public static string GetTableName<T>(this Table<T> table)
            where T : class, INotifyPropertyChanging, INotifyPropertyChanged
        {
            if (table is Table<FB_TempPool>)
            {
                return "FB_TempPools";
            }

            return typeof(T).Name;
        }

        public static string QuoteDBObjectName<T>(this Table<T> table, string name)
            where T : class, INotifyPropertyChanging, INotifyPropertyChanged
        {
            return QuoteDBObjectName(table.Context, name);
        }

        /// <summary>
        /// Wraps the name in square brackets as a SQL Server identifier; the context argument is
        /// not used.
        /// </summary>
        public static string QuoteDBObjectName(this DataContext context, string name)
        {
            return "[" + name + "]";
        }

        /// <summary>
        /// Builds the statement text inline, e.g. id 7 on Table&lt;FB_Param&gt; gives DELETE FROM
        /// [FB_Param] WHERE [O_Id]=7; entities already loaded in the context are not updated by it.
        /// </summary>
        public static void DeleteByID<T>(this Table<T> table, int id)
            where T : class, INotifyPropertyChanging, INotifyPropertyChanged
        {
            string sql = "DELETE FROM " +
                         QuoteDBObjectName(table, GetTableName(table)) +
                         " WHERE " +
                         QuoteDBObjectName(table, GetIDFieldName(table)) +
                         "=" +
                         id;

            // ExecuteCommand takes a params array, and the SQL carries its value inline, so an
            // empty argument array is passed.
            table.Context.ExecuteCommand(sql, EmptyParams);
        }

        /// <summary>
        /// Null or empty input does nothing and a single id goes to DeleteByID. Otherwise one IN
        /// statement removes all rows, e.g. ids 3, 5, 9 on Table&lt;FB_Param&gt; give WHERE [O_Id]
        /// IN (3,5,9).
        /// </summary>
        public static void DeleteByIDs<T>(this Table<T> table, IEnumerable<int> ids)
            where T : class, INotifyPropertyChanging, INotifyPropertyChanged
        {
            if (ids == null || ids.Count() == 0)
            {
                return;
            }

            if (ids.Count() == 1)
            {
                DeleteByID(table, ids.First());
                return;
            }

            string sql = "DELETE FROM " +
                         QuoteDBObjectName(table, GetTableName(table)) +
                         " WHERE " +
                         QuoteDBObjectName(table, GetIDFieldName(table)) +
                         " IN (" +
                         string.Join(",", ids) +
                         ")";

            // Remember the current timeout.
            int oldTimeout = table.Context.CommandTimeout;
            // The multi-row delete gets ten times the context's timeout, e.g. 30 seconds becomes
            // 300. The finally block restores the old value even when the command throws.
            try
            {
                // Set a much longer timeout.
                table.Context.CommandTimeout *= 10;

                // Execute SQL statement.
                table.Context.ExecuteCommand(sql, EmptyParams);
            }
            catch (Exception ex)
            {
                // The failure is rethrown as a plain Exception with the original as
                // InnerException, so callers catching specific database exceptions must look at
                // the inner one.
                throw new Exception("Failed to delete multiply records by ID.", ex);
            }
            finally
            {
                // Restore the old timeout.
                table.Context.CommandTimeout = oldTimeout;
            }
        }

        /// <summary>
        /// The returned string serves both as the SQL column name and as the property name read by
        /// reflection, so both must match for each entity; unlisted types fall back to Id.
        /// </summary>
        public static string GetIDFieldName<T>(this Table<T> table)
            where T : class, INotifyPropertyChanging, INotifyPropertyChanged
        {
            if (table is Table<FB_ProfileBlob>)
            {
                return "P_Id";
            }

            if (table is Table<FB_Param>)
            {
                return "O_Id";
            }

            if (table is Table<FB_RelTri>)
            {
                return "RT_Id";
            }

            if (table is Table<FB_UsageCounter>)
            {
                return "U_Id";
            }

            if (table is Table<FB_TempPool>)
            {
                return "T_Id";
            }

            return "Id";
        }

        /// <summary>
        /// Reads the key property on the item's runtime type and unboxes it as int, e.g. an
        /// FB_Param with O_Id 42 gives 42.
        /// </summary>
        public static int GetIDFieldValue<T>(this Table<T> table, T item)
            where T : class, INotifyPropertyChanging, INotifyPropertyChanged
        {
            return (int)item.GetType().GetProperty(GetIDFieldName(table)).GetValue(item);
        }

        /// <summary>
        /// Writes idValue into the same key property chosen by GetIDFieldName on the item's runtime
        /// type.
        /// </summary>
        public static void SetIDFieldValue<T>(this Table<T> table, T item, int idValue)
            where T : class, INotifyPropertyChanging, INotifyPropertyChanged
        {
            item.GetType().GetProperty(GetIDFieldName(table)).SetValue(item, idValue);
        }

        /// <summary>
        /// Shared zero-length argument array reused by both delete helpers.
        /// </summary>
        private static readonly object[] EmptyParams = new object[0];
    }
}
