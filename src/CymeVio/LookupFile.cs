using System.Data.SqlClient;
using System.Text;
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace CymeVio
{
    /// <summary>
    /// Kuemmern sich um die Bereitstellung der Datenbasis.
    /// <para>Aufruf des Exact/ ApproxLookup. Einstellung der Pfade und Verbindungsparameter zur Datenbank.</para>
    /// </summary>
    public class LookupFile
    {
        /// <summary>
        /// Datenhaltungs Typen in dem die Tabelle hinterlegt ist.
        /// </summary>
        private enum DataStore : int { String, File, DB };

        // Pfad zur AGS DB
        private string dbPath = null;

        // Text der DB
        private StringReader dbText = null;

        // Iterator
        private readonly TableIterator it;

        // Tabelle
        private Lookup dbList;

        ///<summary>
        /// Verbindungseinstellungen zum Datenbankservere
        /// <para>Properties: Verbindung zum Datenbankserver und Abzugleichende Tabelle</para>
        ///</summary>
        public SqlConnection Connection;
        /// <summary>
        /// Table name inserted into the SELECT after quoting; the schema is always dbo.
        /// </summary>
        public String Table;

        /// <summary>
        /// For files it holds the last write time of the file loaded; for the database it holds the
        /// time of the last load. Its default value forces the first load.
        /// </summary>
        private DateTime lastUpdate;

        ///<summary>
        /// Informationsverwendung der Felder
        ///</summary> 
        public String[] FieldSequence;

        private DataStore type;

        private string HeaderLine;
        /// <summary>
        /// Used only to quote the table name in the SQL text so the name is not read as SQL.
        /// </summary>
        private SqlCommandBuilder scb = new SqlCommandBuilder();

        //abrufen Trace objekt
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(LookupFile));

        /// <summary>
        /// Lookup Datei. 
        /// </summary>
        /// <param name="pattern">Suchpattern</param>
        /// <param name="replace">RegEx ersetzung</param>
        /// <param name="exact">gibt an, ob exaktes Lookup (true) oder unscharfe sSuche (false) benutzt werden soll</param>
        public LookupFile(string pattern, string replace, bool exact)
            : this(pattern, replace, null, null, exact)  // nur Pattern und Value Pattern ohne Werte
        {
        }

        /// <summary>
        /// valPat and valRep go to the iterator unchanged; the exact flag picks the lookup type
        /// once, for the lifetime of this object.
        /// </summary>
        public LookupFile(string pattern, string replace, string valPat, string valRep, bool exact)
        {
            // it ist der Iterator um die Tabelle zu erstellen
            it = new TableIterator(pattern, replace, valPat, valRep);
            //ist exact gesetzt benutze ExactLookup
            if (exact)
                dbList = new ExactLookup(it);
            else //andernfalls benutze ApproxLookup
                dbList = new ApproxLookup(it);
        }

        /// <summary>
        /// The text is read once: after the first build the reader is at its end and the table is
        /// not rebuilt.
        /// </summary>
        public void DbText(string text)
        {
            type = DataStore.String;
            dbText = new StringReader(text);
        }

        /// <summary>
        /// Only valid when the object was built with exact set to false; otherwise the cast throws.
        /// </summary>
        public void Sublist(string subs, float[] cost)
        {
            ((ApproxLookup)dbList).Sublist(subs, cost);
        }
        /// <summary>
        /// Zugriff auf den Dateipfad. 
        /// <para>Ist versioniert, bestimmt, welche die richtige Datei ist.</para>
        /// </summary>
        public string DbPath
        {
            get { return dbPath; }
            set
            {
                type = DataStore.File;
                dbPath = value;
            }
        }

        /// <summary>
        /// Zugriff auf den Pfad des DbConnections (Host, Name, Passwort).
        /// </summary>
        public string DbConnection
        {
            // Shares its field with DbPath; the last setter called decides whether the value is
            // read as a file path or a connection string.
            get { return dbPath; }
            set
            {
                type = DataStore.DB;
                dbPath = value;
            }
        }

        /// <summary>
        /// liefert die Haederzeile des DB Files,
        /// aktualisert falls noetig das file
        /// </summary>
        public string getHeader()
        {
            // Loads or refreshes the table first, because the header line is only set while
            // loading.
            updateDb();
            return HeaderLine;
        }

        /// <summary>
        /// findet die Groesse der (existierenden) Tabelle, bzw -1 falls nicht existent bzw nicht befuellt.
        /// </summary>
        public int TableSize
        {
            get { return dbList.TableSize; }
        }


        /// <summary>
        /// ueberprueft, ob ein Key in der Datenbank vorhanden ist
        /// </summary>
        /// <param name="Key">Suchkey </param>
        /// <param name="caseInsensitive">Suche auf Gross-Kleunschreibung sensitiv oder inensitiv</param>
        /// <param name="foundKey">Out of found key (if found).</param>
        /// <param name="val">Out of value (if found).</param>
        /// <returns>Gefundenes Element</returns>
        public int searchFile(string Key, bool caseInsensitive, out string foundKey, out string val)
        {
            foundKey = "";
            val = "";

            if (Key == null)
                throw new ArgumentException("CymeVio: Key null");
            // An empty key returns 0 without loading the table.
            if (Key.Length == 0)
                return 0;
            updateDb();
            // The case flag only matters for the exact lookup; the fuzzy lookup ignores it, as the
            // base overload returns 0.
            var result = dbList.lookup(Key, caseInsensitive, out foundKey, out val);
            return result;
        }
        public int searchFile(string Key, out string foundKey, out string val)
        {
            foundKey = "";
            val = "";

            if (Key == null)
                throw new ArgumentException("CymeVio: Key null");
            if (Key.Length == 0)
                return 0;
            updateDb();
            var result = dbList.lookup(Key, out foundKey, out val);
            return result;
        }

        /// <summary>
        /// Sucht alle Elemente mit dem entsprechenden Key, falls mehrere vorhanden.
        /// </summary>
        /// <param name="Key">Suchkey</param>
        /// <param name="list">Array/String of Found items</param>
        /// <returns>Element gefunden?</returns>
        public bool searchFileAll(string Key, ref string[] list)
        {
            if (Key == null)
                throw new ArgumentException("CymeVio: Key null");
            if (Key.Length == 0)
                return false;
            updateDb();
            var result = dbList.lookupAll(Key, ref list);
            return result;
        }


        /// <summary>
        /// findet den dateinamen in der data-base anhand einer vorhandenen ersionsnummer)
        /// </summary>
        /// <returns>Pfad zur Datenbasis</returns>
        private string determineDbFileName()
        {
            if (dbPath == null)
                throw new ArgumentException("CymeVio.LookupFile: dbPath null");

            var file = new FileInfo(dbPath);
            var dir = new DirectoryInfo(dbPath);
            // Files named like the base name plus a numeric extension are versions; for base.3 and
            // base.12 the version 12 is chosen.
            FileInfo[] files = dir.Parent.GetFiles(file.Name + ".*");
            int maxVersion = -1;
            foreach (FileInfo f in files)
            {
                // Only purely numeric extensions count, so int.Parse sees digits only, though a
                // very long number would still overflow.
                if (Regex.IsMatch(f.Extension, @"\.\d+$"))
                {
                    int version = int.Parse(f.Extension.Substring(1));
                    if (version > maxVersion)
                    {
                        maxVersion = version;
                        file = f;
                    }
                }
            }

            // With no versioned file found, the plain base path itself is used if it exists.
            if (!file.Exists)
                throw new ArgumentException("CymeVio.dbContains: File " + file.FullName + " does not exist");

            return file.FullName;
        }


        /// <summary>
        /// Abbrufen Datenbankverbindung
        /// </summary>
        /// <param name="connection"></param>
        private void waitUntilOpen(System.Data.SqlClient.SqlConnection connection)
        {
            //teste ob verbindung schon geoeffnet
            if (connection.State == System.Data.ConnectionState.Open)
                return;

            // Opens up to 10 times, once per second.
            int maxLoop = 10;

            for (int i = 1; i <= maxLoop; i++)
            {
                try
                {
                    //sonst Oeffnen Verbindung
                    connection.Open();
                    // A failed open only jumps to the catch block, which waits a second before the
                    // next try.
                    if (connection.State == ConnectionState.Open)
                    {
                        trace.WriteWarning("database " + connection.Database + " open after waiting " + (i - 1).ToString() + " seconds");
                        return;
                    }
                    else
                        throw new Exception();
                }
                catch
                {
                    Thread.Sleep(1000);
                    trace.WriteWarning("waiting " + (i).ToString() + " seconds for database " + connection.Database + " already");
                }
            }

            //nach 10 Sekunden (10 Versuchen)
            if (connection.State != ConnectionState.Open)
            {
                string msg = "No connection to database " + connection.Database + " after waiting " + maxLoop.ToString() + " seconds!";
                trace.WriteError(msg);
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// ueberprueft, ob benoetigt wird, die generierte Tabelle aufzubauen
        /// </summary>
        private void updateDb()
        {
            switch (type)
            {
                case DataStore.String:
                    //Tabelle muss nur 1x  gebildet werden
                    if (dbText.Peek() != -1)
                    {
                        using (NormReader reader = new NormReader(dbText))
                        {
                            dbList.buildTable(reader);
                        }
                    }
                    HeaderLine = "";
                    break;

                case DataStore.File:
                    // nur wenn neuere Version date auftaucht
                    string fileName = determineDbFileName();
                    // The table is reloaded whenever the write time differs, so a replaced file
                    // with an older time also triggers a reload.
                    if (File.GetLastWriteTime(fileName) != lastUpdate)
                    {
                        lastUpdate = File.GetLastWriteTime(fileName);
                        // The file is read as code page 1250; a file in another encoding gives
                        // wrong characters in keys and values.
                        using (StreamReader sr = new StreamReader(fileName, System.Text.Encoding.GetEncoding(1250)))
                        {
                            using (NormReader reader = new NormReader(sr))
                            {
                                dbList.buildTable(reader);
                            }
                        }
                        // The file is opened a second time only to read its first line as the
                        // header.
                        using (StreamReader sr = new StreamReader(fileName, System.Text.Encoding.GetEncoding(1250)))
                        {
                            HeaderLine = sr.ReadLine();
                        }
                    }
                    break;

                case DataStore.DB:
                    //nach 1h Sitzung wird Tabelle neu geladen.
                    if (DateTime.Now - lastUpdate > new TimeSpan(1, 0, 0))
                    {
                        waitUntilOpen(this.Connection);
                        SqlDataReader reader = null;

                        SqlCommand command = new SqlCommand("SELECT  * FROM [dbo]."
                            + scb.QuoteIdentifier(Table), Connection);
                        // The first query only reads the column names to build the header and the
                        // field mapping.
                        reader = command.ExecuteReader();
                        HeaderLine = "";
                        // s maps each position in FieldSequence to the column index in the result;
                        // names not found leave the value 0, i.e. the first column.
                        int[] s = new int[FieldSequence.Length];

                        Hashtable ht = new Hashtable();
                        for (int i = 0; i < FieldSequence.Length; i++)
                            ht[FieldSequence[i]] = i;

                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            if (i > 0)
                                HeaderLine += "\t";


                            String field = reader.GetName(i);
                            if (ht.Contains(field))
                            {
                                // Column names are matched case-sensitively through the Hashtable.
                                s[(int)ht[field]] = i;
                                
                            }
                            HeaderLine += field;
                        }
                        reader.Close();


                        reader = null;

                        // A second query is needed because the first reader was closed after
                        // reading the column names.
                        command = new SqlCommand("SELECT  * FROM [dbo]."
                            + scb.QuoteIdentifier(Table), Connection);
                        reader = command.ExecuteReader();

                        using (NormReader r = new NormReader(reader, s))
                        {
                            dbList.buildTable(r);
                        }
                        reader.Close();
                    }
                    break;
            }
        }
    }
}
