using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Data;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Core;

using System.Data.SqlClient;

namespace DrabeTix.SnapMatch.Engine.Implementation
{
    // ************************************************************************************
    // *  Cache File *
    //   when computing the index first a cache file with a temporary name is created.
    //   only when indexing is done this file is renamed.
    // ************************************************************************************
    // ***** ImportDataImplementation *****
    // handles the computation of cache files
    // ************************************************************************************
    class ImportDataImplementation : IImportData, IUpdateData
    {
        /// <summary>
        /// Shared by all instances and reassigned by every constructor; the static methods below
        /// log through it, so ComputeIndex needs at least one instance to have been created first.
        /// </summary>
        static ITrace tr;

        private Parameters parameters;

        // ******************************************************************
        // ***** Constructor
        // ******************************************************************
        public ImportDataImplementation(Parameters parameters)
        {
            this.parameters = parameters;

             // Writes the static tracer, so the most recently created instance decides which
             // tracer the static helpers use.
             tr = TraceManager.GetTracer(GetType());
        }

        // ******************************************************************
        // *** ImportParameters
        // ******************************************************************
        private ImportParameters ImportParameters 
        {
            get
            {
                return parameters.ImportParameters;
            }
        }

        #region view core parameters
        // ******************************************************************
        // ***** GetCoreParameters
        // ******************************************************************
        public CoreParameters GetCoreParameters()
        {
            // The reader is opened here and always closed in the finally block, even when
            // GetCoreParameters throws on a bad column name.
            IDataReader reader = null;
            CoreParameters coreParameters = null;

            try
            {
                reader = GetDataReaderFromImportParameters();
                coreParameters = GetCoreParameters(reader);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return coreParameters;
        }

        // ******************************************************************
        // ***** GetCoreParameters
        // ******************************************************************
        public CoreParameters GetCoreParameters(IDataReader reader)
        {
            // Builds the column layout from the reader's schema, so only the column names matter
            // and no record is read. Settings for a name already known to the parameters are
            // carried over; new names keep the defaults of Column.
            CoreParameters coreParameters = new CoreParameters();

            // go over all columns of the import file
            foreach (DataRow row in reader.GetSchemaTable().Rows)
            {
                string columnName = row["ColumnName"].ToString();

                Parameters.CheckColumnName(columnName);

                Column column = new Column(columnName);

                // empty column names are not allowed
                if (column.Name.Length == 0)
                {
                    // The position given is the count of columns accepted so far, which is the
                    // zero-based index of the empty column.
                    throw new SnapMatchException(string.Format(CultureInfo.InvariantCulture, "Empty Column Name at position {0} not allowed", coreParameters.Columns.Count));
                }

                // copy the parameter values of this column
                int index = parameters.CoreParameters.Columns.IndexOfColumnName(column.Name);
                // A column missing from the current parameters keeps its default ToMatch and
                // PerWord values.
                if (index >= 0)
                {
                    column.ToMatch = parameters.CoreParameters.Columns[index].ToMatch;
                    column.PerWord = parameters.CoreParameters.Columns[index].PerWord;
                }

                // a column name may appear only once
                if ((index = coreParameters.Columns.IndexOfColumnName(column.Name)) >= 0)
                {
                    throw new SnapMatchException(string.Format(CultureInfo.InvariantCulture, "Column {0} exists twice at position {1} and position {2}", column.Name, index, coreParameters.Columns.Count));
                }
                coreParameters.Columns.Add(column);
            }

            // copy the replace strings
            parameters.CoreParameters.ReplaceStrings.CopyTo(coreParameters.ReplaceStrings);
            // The minimum feature length comes from the top-level Parameters, not from the core
            // parameters.
            coreParameters.MinimumFeatureLength = parameters.MinimumFeatureLength;
            return coreParameters;
        }
        #endregion view core parameters

        #region interface Import
        // ******************************************************************
        // ***** Import *****
        // imports the indexes from an external data source
        // this may be a file or a SQL server
        // ******************************************************************
        public void Import(CoreParameters coreParameters)
        {
            if (coreParameters == null)
            {
                throw new ArgumentNullException("coreParameters");
            }

            ImportInternal(coreParameters, null);
        }

        // ******************************************************************
        // ***** Import
        // imports the indices from an external data source
        // this may be a file
        // or a SQL server
        // ******************************************************************
        public void Import(CoreParameters coreParameters, IProgressDialog progressDialog)
        {
            if (coreParameters == null)
            {
                throw new ArgumentNullException("coreParameters");
            }

            if (progressDialog == null)
            {
                throw new ArgumentNullException("progressDialog");
            }

            ImportInternal(coreParameters, progressDialog);
        }
        #endregion interface Import

        #region interface ImportWithReader
        // ******************************************************************
        // ***** Import
        // imports the indexes from the reader
        // ******************************************************************
        public void Import(CoreParameters coreParameters, IDataReader reader)
        {
            if (coreParameters == null)
            {
                throw new ArgumentNullException("coreParameters");
            }

            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }
            
            ImportInternal(coreParameters, reader, null);
        }

        // ******************************************************************
        // ***** Import
        // imports the indexes from the reader.
        // shows the progrees at the progressBar
        // ******************************************************************
        public void Import(CoreParameters coreParameters, IDataReader reader, IProgressDialog progressDialog)
        {
            if (coreParameters == null)
            {
                throw new ArgumentNullException("coreParameters");
            }

            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (progressDialog == null)
            {
                throw new ArgumentNullException("progressDialog");
            }

            ImportInternal(coreParameters, reader, progressDialog);
        }
        #endregion interface ImportWithReader

        #region interface LoadCoreParametersFromCache
        // **************************************************************
        // ***** LoadCoreParametersFromCache *****
        // **************************************************************
        public void LoadCoreParametersFromCache()
        {
            // A factory built with empty core parameters is enough here, because it is only used
            // to read the stored parameters back.
            ICoreFactory coreFactory = CoreFactory.Create(new CoreParameters());

            // A null name means no cache file exists, which is logged and is not an error.
            string fileName = parameters.GetLatestCacheFileName();

            if (fileName != null)
            {
                tr.WriteFine(string.Format(CultureInfo.InvariantCulture, "Loading file {0}", fileName));
                try
                {
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, 40000))
                    {
                        CacheFileHeader cacheFileHeader = new CacheFileHeader();
                        cacheFileHeader.ReadWrite(fileStream, false);

                        // The stored core parameters start at the index block, and the header
                        // records where that block begins.
                        fileStream.Position = cacheFileHeader.StartIndexBlock;

                        // The loaded values overwrite parameters.CoreParameters in place. Any
                        // failure, including a corrupt header, is rethrown as a SnapMatchException
                        // naming the file.
                        coreFactory.GetPersistenceInterface().LoadParameters(fileStream).CopyTo(
                            parameters.CoreParameters );
                    }
                }
                catch (Exception e)
                {
                    throw new SnapMatchException(string.Format(CultureInfo.InvariantCulture, "Could not read CoreParameters from cache file {0}", fileName), e);
                }

                tr.WriteFine(string.Format(CultureInfo.InvariantCulture, "loaded file {0}", fileName));
            }
            else
            {
                tr.WriteFine("No CacheFile exists.");
            }
        }
        #endregion interface LoadCoreParametersFromCache


        #region interface UpdateIndex
        // ******************************************************************
        // ***** UpdateIndex ******
        // the indices of the external source are added to the files.
        // ******************************************************************
        public void UpdateIndex()
        {
            UpdateIndexInternal(null);
        }

        // ******************************************************************
        // ***** UpdateIndex *****
        // the indices of the external source are added to the files.
        // progress is shown on the progressDialog
        // ******************************************************************
        public void UpdateIndex(IProgressDialog progressDialog)
        {
            if (progressDialog == null)
            {
                throw new ArgumentNullException("progressDialog");
            }

            UpdateIndexInternal(progressDialog);
        }

        // ******************************************************************
        // ***** UpdateIndex *****
        // the indices of the external source are added to the files.
        // the filename of the datasource are given
        // ******************************************************************
        public void UpdateIndex(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            if (filePath.Length == 0)
            {
                throw new ArgumentOutOfRangeException("filePath", "filePath is Empty");
            }

            // Only the code page is taken from the import parameters; the file is opened without
            // the separator and text delimiter that a full import uses.
            UpdateIndexInternal(filePath, this.ImportParameters.CodePage, null);
        }

        // ******************************************************************
        // ***** UpdateIndex *****
        // the indices of the external source are added to the files.
        // the filename of the datasource are given
        // progress is shown on the progressDialog
        // ******************************************************************
        public void UpdateIndex(string filePath, IProgressDialog progressDialog)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            if (filePath.Length == 0)
            {
                throw new ArgumentOutOfRangeException("filePath", "filePath is Empty");
            }

            if (progressDialog == null)
            {
                throw new ArgumentNullException("progressDialog");
            }

            UpdateIndexInternal(filePath, this.ImportParameters.CodePage, progressDialog);
        }

        // ******************************************************************
        // ***** UpdateIndex *****
        // the indices of the reader are added to the persistence file.
        // ******************************************************************
        public void UpdateIndex(IDataReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            UpdateIndexInternal(reader, null);
        }

        // ******************************************************************
        // ***** UpdateIndex ******
        // the indices of the reader are added to the persistence file
        // progress is shown on the progressDialog
        // ******************************************************************
        public void UpdateIndex(IDataReader reader, IProgressDialog progressDialog)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            if (progressDialog == null)
            {
                throw new ArgumentNullException("progressDialog");
            }

            UpdateIndexInternal(reader, progressDialog);
        }
        #endregion interface UpdateIndex

        #region ComputeIndex
        // ******************************************************************
        // ***** ComputeIndex *****
        // writes the data from the reader to the already open FileStream 
        // computes the CoreComponents
        // object[] objects are used for storing the data of the records, 
        //  to save time and garbage collection.
        // ******************************************************************
        public static ICoreFactory ComputeIndex(
            CoreParameters coreParameters,
            IDataReader reader,
            IProgressDialog progressDialog,
            Stream fileStream,
            ref long dataFilePosition,
            out long importCount)
        {
            // Reading records fills progress only up to 95 percent; EndInit and the final save get
            // the rest.
            int MAX_PERCENT = 95;
            importCount = 0;

            if (progressDialog != null)
            {
                progressDialog.Label = "Learning Data ...";
            }

            // if the datasource is a file, we may be able to approximate the number of records
            long estimatedRecordCount = 0;
            // Only FileDataReader gives an estimate; for other readers the count stays 0 and
            // progress follows the curve used below.
            FileDataReader fileDataReader = reader as FileDataReader;
            if(fileDataReader != null)
            {
                estimatedRecordCount = fileDataReader.EstimatedRecordCount;
            }

            // create new SnapMatch 
            ICoreFactory coreFactory = CoreFactory.Create(coreParameters);

            // get the InitializationInterface 
            IInitialization initialization = coreFactory.GetInitializationInterface();

            // first we learn the corpusParameter
            initialization.BeginInit();
            // The arrays are reused for every record to avoid a new allocation per row.
            object[] objects = new object[reader.FieldCount];
            string[] strings = new string[reader.FieldCount];
            while (reader.Read())
            {
                // count the columns reader
                int numberOfColumns = reader.GetValues(objects);
                // A row that yields no values is skipped. It does not advance dataFilePosition or
                // importCount.
                if (numberOfColumns == 0)
                {
                    continue;
                }

                // add the record to the persistence file and to the initialization
                StringBuilder recordStringBuilder = new StringBuilder();
                for (int i = 0; i < objects.Length; i++)
                {
                    if (i < numberOfColumns)
                    {
                        // objects[i] can be DBNull from SQL Server; DBNull.ToString() gives an
                        // empty string.
                        strings[i] = objects[i].ToString().Trim();
                    }
                    else
                    {
                        // Missing trailing columns are padded with empty strings, so every record
                        // has FieldCount fields.
                        strings[i] = ""; // if the reader has fewer number of columns as a record
                    }
                    // remove tabular characters:
                    strings[i] = strings[i].Replace("\t", " ").Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
                    recordStringBuilder.Append(strings[i]);
                    if (i + 1 < objects.Length)
                    {
                        recordStringBuilder.Append("\t");
                    }
                }
                string record = recordStringBuilder.ToString();

                // only take records whose column does not point outside the column range
                // otherwise persistance cache file is corrupt.
                try
                {

                    // The first column is used as the record key. AddRecord runs before the write,
                    // so a record it rejects never reaches the cache file and the file offsets
                    // stay consistent.
                    initialization.AddRecord(strings[0], dataFilePosition, strings);

                    Persistence.ReadWrite(fileStream, true, ref record);
                    // Assumes two bytes per character plus two for the line end, matching
                    // Persistence.ReadWrite. For example, a 10-character record advances the
                    // offset by 22.
                    dataFilePosition += record.Length * 2 + 2; // every character has 2 byte, plus cr lf

                    if (progressDialog != null)
                    {
                        if (estimatedRecordCount > 0)
                        {
                            if (importCount < estimatedRecordCount)
                            {
                                // Linear progress against the estimate. For example, 500 of 1000
                                // records shows 47 percent, and the bar stops moving once the
                                // estimate is exceeded.
                                progressDialog.Value = (int)((MAX_PERCENT * importCount) / estimatedRecordCount);
                            }
                        }
                        else
                        {
                            // Without an estimate, progress approaches 95 along an exponential
                            // curve. For example, 200000 records shows about 60 percent.
                            progressDialog.Value = (int)(MAX_PERCENT * (1 - Math.Exp(-importCount / 200000.0)));
                        }
                    }

                    importCount++;
                }
                catch (ArgumentOutOfRangeException outOfRange)
                {
                    // A rejected record is only logged and is not counted in importCount.
                    tr.WriteError("Record was not inserted", outOfRange);
                }
            }

            if (progressDialog != null)
            {
                progressDialog.Value = MAX_PERCENT;
            }

            // end of learning
            initialization.EndInit(progressDialog);

            return coreFactory;
        }
        #endregion ComputeIndex

        #region TryDeleteOutdatedCacheFiles
        // ******************************************************************
        // ***** TryDeleteOutdatedCacheFiles *****
        // Deletes the cachefiles with the given fileNames.
        // If a file cannot be deleted, this is written to the log
        // ******************************************************************
        public static void TryDeleteOutdatedCacheFiles(string[] outdatedCacheFileNames)
        {
            // A null array throws here. Null entries are skipped by TryDeleteCacheFile.
            foreach (string cacheFileName in outdatedCacheFileNames)
            {
                TryDeleteCacheFile(cacheFileName);
            }
        }
        #endregion TryDeleteOutdatedCacheFiles

        // ***** the following methods are private *****

        // ******************************************************************
        // ***** ImportInternal *****
        // imports the indices from an external data source
        // this may be a file
        // or a SQL server
        // ******************************************************************
        private void ImportInternal(CoreParameters coreParameters, IProgressDialog progressDialog)
        {
            // open the datatSource to import
            IDataReader reader = null;

            try
            {
                reader = GetDataReaderFromImportParameters();
                // The reader is closed in the finally block, even if the import fails.
                ImportInternal(coreParameters, reader, progressDialog);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }

            return;
        }

        // ******************************************************************
        // ***** ImportInternal *****
        // imports into a new cache file
        // ******************************************************************
        private void ImportInternal(CoreParameters coreParameters, IDataReader reader, IProgressDialog progressDialog)
        {
            // get the filename of the cache to assign
            string cacheFileName;
            string tempCacheFileName;

            // The index is built under a temporary name and only renamed once it is complete, so
            // readers of the latest cache never see a partial file.
            tempCacheFileName = parameters.GetCacheCreationFileName();

            // create the import file
            FileStream fileStream = null;
            DateTime startTime = System.DateTime.Now;
            try
            {
                // create the temporary cache file
                try
                {
                    fileStream = new FileStream(tempCacheFileName, FileMode.Create, FileAccess.Write, FileShare.None, 4000000);
                }
                catch (IOException e)
                {
                    // The sharing violation is detected by text in the exception message, covering
                    // both the German and the English wording. Any other IOException is rethrown.
                    if (e.Message.Contains("Prozess") || e.Message.Contains("process"))
                    {
                        throw new SnapMatchException("Another process is about to compute the SnapMatch Index", e);
                    }
                    else
                    {
                        throw e;
                    }
                }
                CacheFileHeader cacheFileHeader = new CacheFileHeader();
                cacheFileHeader.Initialize(coreParameters);
                // A first header is written only to reserve its space. Its offsets are filled in
                // later and it is rewritten at position 0.
                cacheFileHeader.ReadWrite(fileStream, true);
                fileStream.Flush();

                // start at position length of cacheFileHeader
                // all data will be written add the end of the file
                // there fore the dataPosition is the length of the file
                long dataPosition = fileStream.Position;
                // Stored as an int, so this offset must stay below 2 GB.
                cacheFileHeader.StartRecordBlock = (int)fileStream.Position;

                // compute the coreParameters and write the data to the cache file
                if (ImportParameters.TempImportFilePath != null)
                {
                    // Set before ComputeIndex so that the core factory is created with the
                    // temporary import path.
                    coreParameters.TempImportFilePath = ImportParameters.TempImportFilePath;
                }

                long noOfRecords = 0;
                ICoreFactory coreFactoryAdapter = ComputeIndex(coreParameters, reader, progressDialog, fileStream, ref dataPosition, out noOfRecords);

                cacheFileHeader.NoOfRecords = noOfRecords;
                // The length of the record block is the distance the computed data position moved
                // past its start.
                cacheFileHeader.RecordBlockLength = dataPosition - cacheFileHeader.StartRecordBlock;

                cacheFileHeader.StartIndexBlock = dataPosition;

                // write the index file
                coreFactoryAdapter.GetPersistenceInterface().Save(fileStream);

                // write again the cacheFileHeader
                fileStream.Position = 0;
                // The header is rewritten in place. This assumes it has a fixed size, so rewriting
                // it does not overwrite the record block.
                cacheFileHeader.ReadWrite(fileStream, true);
                
                if (progressDialog != null)
                {
                    progressDialog.Value = 100;
                    progressDialog.Label = "Done.";
                }

                // hand the computed parameters and the temporary import file path back to the parameters
                coreParameters.CopyTo(parameters.CoreParameters);
                parameters.CoreParameters.TempImportFilePath = coreParameters.TempImportFilePath;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream = null;
                }
            }

            // The rename happens only after the stream is closed; an exception inside the try
            // block leaves the temporary file behind without renaming it.
            cacheFileName = parameters.GetNextCacheFileName();
            File.Move(tempCacheFileName, cacheFileName);

            // try to delete outdated cache files
            // only leaves the new file
            TryDeleteOutdatedCacheFiles(parameters.GetOutdatedCacheFileNames());
            tr.WriteFine(string.Format(CultureInfo.InvariantCulture,"Import finished successfully loaded in {0} seconds" 
                , System.DateTime.Now.Subtract(startTime).TotalSeconds.ToString("0.00", CultureInfo.InvariantCulture)));
        }

        #region GetDataReaderFromImportParameters
        #region GetDataReaderFromImportParameters
        // ******************************************************************
        // ***** GetDataReadererFromImportParameters *****
        // gets the datasource according to the import parameters type
        // ******************************************************************
        private IDataReader GetDataReaderFromImportParameters()
        {
            ImportTypes importType = ImportParameters.ImportType;

            switch (importType)
            {
                case ImportTypes.File:
                    return new FileDataReader(ImportParameters.ImportFileName,
                        ImportParameters.CodePage,
                        ImportParameters.Separator,
                        ImportParameters.TextDelimiter);
                case ImportTypes.SqlServer:
                    try
                    {
                        SqlConnection sqlConnection = new SqlConnection();
                        sqlConnection.ConnectionString = ImportParameters.SqlImportParameters.ConnectionString;
                        sqlConnection.Open();
                        SqlCommand sqlCommand = new SqlCommand(ImportParameters.SqlImportParameters.SelectStatement, sqlConnection);
                        // CloseConnection makes closing the reader also close the connection,
                        // since the connection object is not kept.
                        return sqlCommand.ExecuteReader(CommandBehavior.CloseConnection);
                    }
                    catch (InvalidOperationException exception)
                    {
                        throw new SnapMatchException("Could not get DataReader from SqlServer: "
                            + exception.Message, exception);
                    }
                    catch (ArgumentException exception)
                    {
                        throw new SnapMatchException("Could not get DataReader from SqlServer: "
                            + exception.Message, exception);
                    }
                    catch (SqlException exception)
                    {
                        throw new SnapMatchException("Could not get DataReader from SqlServer: "
                            + exception.Message, exception);
                    }
                    
                default:  // for oher types than File and SqlServer, null is returned
                    // Callers then pass null on. ImportInternal would fail later, and
                    // GetCoreParameters would throw when reading the schema.
                    return null;
            }

        }
        #endregion GetDataReaderFromImportParameters

        // ******************************************************************
        // ***** TryDeleteCacheFile *****
        // Try to delete the cacheFile and write the result into the log file
        // ******************************************************************
        private static void TryDeleteCacheFile(string cacheFileName)
        {
            if (cacheFileName == null)
            {
                return;
            }

            // files may be open, so we cannot delete each file
            try
            {
                // Clears attributes such as read-only first, because File.Delete fails on a
                // read-only file.
                File.SetAttributes(cacheFileName, FileAttributes.Normal);
                File.Delete(cacheFileName);
            }
            catch (Exception exception)
            {
                Type type = typeof(ImportDataImplementation);

                // Uses a fresh tracer because this method is static.
                TraceManager.GetTracer(type)
                    .WriteFine(string.Format(CultureInfo.InvariantCulture,"Couldnot delete file {0}", cacheFileName), exception);
            }

            return;
        }
        #endregion GetDataReaderFromImportParameters

        #region UpdateIndexInternal
        // ******************************************************************
        // ***** UpdateIndexInternal *****
        // the indices of the external source are added to the files.
        // ******************************************************************
        private void UpdateIndexInternal(IProgressDialog progressDialog)
        {
            // Any import type other than File is treated as SQL Server.
            if (ImportParameters.ImportType == ImportTypes.File)
            {
                UpdateIndexInternal(this.ImportParameters.ImportFileName, this.ImportParameters.CodePage, progressDialog);
            }
            else
            {
                using (SqlConnection sqlConnection = new SqlConnection(this.ImportParameters.SqlImportParameters.ConnectionString))
                {
                    using (SqlCommand sqlCommand = new SqlCommand(this.ImportParameters.SqlImportParameters.SelectStatement, sqlConnection))
                    {
                        sqlConnection.Open();
                        SqlDataReader reader = sqlCommand.ExecuteReader();
                        // The progress dialog is not passed on here, so SQL updates show no
                        // progress.
                        UpdateIndexInternal(reader, null);
                    }
                }
            }
        }

        // ******************************************************************
        // ***** UpdateIndexInternal *****
        // the indices of the external source are added to the files.
        // the filename of the datasource are given
        // ******************************************************************
        private void UpdateIndexInternal(string filePath, int codePage, IProgressDialog progressDialog)
        {
            FileDataReader fileReader = null;
        
            try
            {
                fileReader = new FileDataReader(filePath, codePage);

                UpdateIndexInternal(fileReader, progressDialog);
            }
            finally
            {
                if (fileReader != null)
                {
                    fileReader.Close();
                }
            }
        }
        
        // ******************************************************************
        // ***** UpdateIndexInternal *****
        // the indices of the reader are added to the persistence file
        // ******************************************************************
        private void UpdateIndexInternal(IDataReader reader, IProgressDialog progressDialog)
        {
            // check whether the new core parameters can be reconciled with the old core parameters
            LoadCoreParametersFromCache();

            CoreParameters newCoreParameters = GetCoreParameters(reader);
            CoreParameters oldCoreParameters = parameters.CoreParameters;

            string sColumns = oldCoreParameters.Columns.ToString();
            string nColumns = newCoreParameters.Columns.ToString();
            // The count is checked before the text comparison only to give a clearer error; both
            // checks require the same column layout.
            if (newCoreParameters.Columns.Count != oldCoreParameters.Columns.Count)
            {
                throw new SnapMatchException(string.Format(CultureInfo.InvariantCulture,
                    "Column Count of Data {0} differs from Column Count in Cache {1} DataColumns {2} CacheColumns {3}",
                    newCoreParameters.Columns.Count, oldCoreParameters.Columns.Count, nColumns, sColumns));
            }

            if (nColumns != sColumns)
            {
                throw new SnapMatchException(string.Format(CultureInfo.InvariantCulture,
                    "Columns of Data {0} differs from Columns in Cache {1}", nColumns, sColumns));
            }

            // import with a copy of the parameters read from the cache file
            CoreParameters newParameters = new CoreParameters();
            oldCoreParameters.CopyTo(newParameters);

            ImportInternal(newParameters, reader, progressDialog);
        }
        #endregion UpdateIndexInternal
    }
}
