/*
 * Wraps scan objects for script code: ApplicationProxy holds per-run counts, the user's UI culture
 * and the script trace log; DocumentProxy binds a stored document and its pages to the inherited
 * attribute access; FieldProxy and FieldProxyWithChoices expose an indexing field's values, layout
 * flags and zone image. Tracing depends on ScriptLogLevel, which is read from a file in the local
 * application data folder once per process. All trace output goes to one shared log file whose
 * header is written on its first use in the process. The current script type and field name set on
 * ApplicationProxy head each trace message.
 */
using System;
using System.Text;
using System.Resources;
using System.Diagnostics;
using System.Threading;
using System.Collections;
using Nordaza.Scan.App.Scripting;
using Nordaza.Scan.DocumentModel;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Indexing
{
    /// <summary>
    /// Summary description for Proxies.
    /// </summary>
    public class ApplicationProxy
    {
        private int m_SelectedDocumentCount;
        private int m_DocumentCount;
        /// <summary>
        /// -1 means the culture has not been read yet; UserLanguage fills it on first use.
        /// </summary>
        private int m_LCID;
        private string m_NextFieldNameFocus = "";
        private ScriptType m_CurrentScriptType;
        private string m_CurrentFieldName;
        /// <summary>
        /// Static and nullable: null means the level file has not been read, so the level is shared
        /// by all instances and read once per process.
        /// </summary>
        private static int? m_ScriptLogLevel;
        private bool m_IsArchiving = false;
        /// <summary>
        /// Shared across instances as well; stays null until LogFileName first builds the path.
        /// </summary>
        static string g_LogFileName;

        //---------------------------------------------------------------------

        public ApplicationProxy()
        {
            // The counts stay at -1 from here until the host sets them.
            m_SelectedDocumentCount = -1;
            m_DocumentCount = -1;
            m_LCID = -1;
            m_IsArchiving = false;
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// No. of selected document in classify mode.
        /// </summary>
        /// <value></value>
        public int SelectedDocumentCount
        {
            set
            {
                m_SelectedDocumentCount = value;
            }
            get
            {
                return m_SelectedDocumentCount;
            }
        }
        //---------------------------------------------------------------------
        public bool IsArchiving
        {
            set
            {
                m_IsArchiving = value;
            }
            get
            {
                return m_IsArchiving;
            }
        }
        //---------------------------------------------------------------------
        public int DocumentCount
        {
            set
            {
                m_DocumentCount = value;
            }
            get
            {
                return m_DocumentCount;
            }
        }
        //---------------------------------------------------------------------
        public string NextFieldFocus
        {
            set
            {
                m_NextFieldNameFocus = value;
            }
            get
            {
                return m_NextFieldNameFocus;
            }
        }

        //---------------------------------------------------------------------

        public int UserLanguage
        {
            get
            {
                // The UI culture is read once and cached, so a later culture change on the thread
                // is not seen by this instance.
                if (m_LCID == -1)
                    m_LCID = DetermineLCID();
                return m_LCID; 
            }
        }

        //---------------------------------------------------------------------

        public int ScriptLogLevel
        {
            get
            {
                if (m_ScriptLogLevel == null)
                {
                    // Stays -1, which turns all tracing off, when the level file does not exist.
                    m_ScriptLogLevel = -1;
                    string fileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        @"AlraVia\Enterprise Scan\Log\Script.loglevel");
                    if (System.IO.File.Exists(fileName))
                    {
                        try
                        {
                            // The file holds just the number, e.g. "2" gives level 2; text that
                            // does not parse lands in the catch.
                            m_ScriptLogLevel = Convert.ToInt32(System.IO.File.ReadAllText(fileName));
                        }
                        catch (Exception e)
                        {
                            // Writes the exception into the log file, replacing its contents, and
                            // falls back to level 0, errors only; LogFileName does not read
                            // ScriptLogLevel, so this does not recurse.
                            System.IO.File.WriteAllText(LogFileName, e.ToString());
                            m_ScriptLogLevel = 0;
                        }
                    }

                    // ScriptTrace reads ScriptLogLevel again, but m_ScriptLogLevel is already set,
                    // so the getter returns at once and does not loop back here.
                    if (m_ScriptLogLevel >= 0)
                    {
                        ScriptTrace("Supported LogLevels:" +
                            "\n\tScriptLogLevel=0 Trace errors only" +
                            "\n\tScriptLogLevel=1 Trace field before script is executed" +
                            "\n\tScriptLogLevel=2 Trace fields before script is executed" +
                            "\n\tScriptLogLevel=5 Trace field even when script is missing" +
                            "\n\tScriptLogLevel=6 Trace fields even when script is missing\n");
                        ScriptTrace("ScriptLogLevel = " + m_ScriptLogLevel.ToString() + "\n");
                    }
                }
                return m_ScriptLogLevel.Value;
            }
        }

        //---------------------------------------------------------------------

        public void ScriptTrace(string text)
        {
            // Level 0 and above writes; the default -1 writes nothing.
            if (ScriptLogLevel >= 0)
                System.IO.File.AppendAllText(LogFileName, text + "\n");
        }

        //---------------------------------------------------------------------

        public void ScriptTraceException(Exception e)
        {
            if (ScriptLogLevel >= 0)
            {
                // Yields e.g. "Exception in PREARCHIVE(Amount)", then the message and source of
                // each nested exception, indented two more spaces per level.
                StringBuilder message = BeginMessage("Exception in ");
                message.AppendLine();
                AppendMessage(message, e, "  ");
                System.IO.File.AppendAllText(LogFileName, message.ToString());
            }
        }

        //---------------------------------------------------------------------

        public void ScriptTraceField(string text, FieldProxy field)
        {
            if (ScriptLogLevel >= 1)
            {
                StringBuilder message = BeginMessage(String.Empty);
                // The field's name is added on a new line only when it differs from the field the
                // script runs for, since BeginMessage already shows that one.
                if (field.Name != m_CurrentFieldName)
                {
                    message.AppendLine();
                    message.Append(field.Name);
                }
                AppendMessage(message, field.Value);
                if (!String.IsNullOrEmpty(text))
                {
                    message.Append(": ");
                    message.Append(text);
                }
                message.AppendLine();
                System.IO.File.AppendAllText(LogFileName, message.ToString());
            }
        }

        //---------------------------------------------------------------------

        public void ScriptTraceFields(string text, FieldProxy field, FieldList fields)
        {
            if (ScriptLogLevel >= 1)
            {
                // An empty text gets a default heading, so the log reads e.g. "Field values at
                // PREARCHIVE(Amount)".
                if (String.IsNullOrEmpty(text))
                    text = "Field values at ";
                StringBuilder message = BeginMessage(text);
                message.AppendLine();
                // Every field in the list is logged, one per indented line, not just the current
                // one.
                foreach (FieldProxy f in fields)
                {
                    message.Append("  ");
                    message.Append(f.Name);
                    AppendMessage(message, f.Value);
                    message.AppendLine();
                }
                System.IO.File.AppendAllText(LogFileName, message.ToString());
            }
        }

        //---------------------------------------------------------------------

        internal void DoScriptTrace(FieldProxy field, FieldList fields)
        {
            // Only the low two bits pick the mode: levels 1 and 5 trace one field, 2 and 6 the
            // whole list, and 0, 4 or the default -1 (whose low bits are 3) trace nothing here.
            switch (ScriptLogLevel & 3)
            {
                case 1:
                    ScriptTraceField(null, field);
                    break;

                case 2:
                    ScriptTraceFields(null, field, fields);
                    break;
            }
        }

        //---------------------------------------------------------------------

        internal ScriptType CurrentScriptType
        {
            get
            {
                return m_CurrentScriptType;
            }
            set
            {
                m_CurrentScriptType = value;
            }
        }

        //---------------------------------------------------------------------

        internal string CurrentFieldName
        {
            get
            {
                return m_CurrentFieldName;
            }
            set
            {
                m_CurrentFieldName = value;
            }
        }

        //---------------------------------------------------------------------------
        private int DetermineLCID()
        {
            try
            {
                return Thread.CurrentThread.CurrentUICulture.LCID;
            }
            catch
            {
                // Failure gives 0, which is not -1, so UserLanguage caches it and does not retry
                // on later reads.
                return 0; // invariant culture
            }
        }

        //---------------------------------------------------------------------

        private string LogFileName
        {
            get 
            {
                if (g_LogFileName == null)
                {
                    g_LogFileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    @"AlraVia\Enterprise Scan\Log\Script.log");
                    // The first access in the process writes a header line, replacing any log from
                    // an earlier run; every later write appends to it, except the level-file error
                    // above.
                    System.IO.File.WriteAllText(g_LogFileName, "Enterprise Scan Script Log File\n");
                }
                return g_LogFileName; 
            }
        }

        //---------------------------------------------------------------------

        private StringBuilder BeginMessage(string prefix)
        {
            StringBuilder message = new StringBuilder();
            message.Append(prefix);
            // Every message starts with the current script type and field name, e.g.
            // "PREARCHIVE(Amount)"; an unset field name gives empty parentheses.
            message.Append(m_CurrentScriptType.ToString());
            message.Append("(");
            message.Append(m_CurrentFieldName);
            message.Append(")");
            return message;
        }

        //---------------------------------------------------------------------

        private void AppendMessage(StringBuilder message, object fieldValue)
        {
            // Appends e.g. ` = "12" (Int32)` for a value, or ` = "null"` for null.
            message.Append(" = \"");
            if (fieldValue == null)
            {
                message.Append("null\"");
            }
            else
            {
                message.Append(fieldValue.ToString());
                message.Append("\" (");
                message.Append(fieldValue.GetType().Name);
                message.Append(")");
            }
        }

        //---------------------------------------------------------------------

        private void AppendMessage(StringBuilder message, Exception e, string indent)
        {
            message.Append(indent);
            message.Append("Message: ");
            message.Append(e.Message);
            message.AppendLine();
            message.Append(indent);
            message.Append("Source: ");
            message.Append(e.Source);
            message.AppendLine();
            // Recurses into inner exceptions with two more spaces per level, so a chain of three
            // exceptions prints three indented blocks.
            if (e.InnerException != null)
                AppendMessage(message, e.InnerException, indent + "  ");
        }
    }

    /// <summary>
    /// Script-facing document: SetDocument wraps the document's pages in PageProxy objects and
    /// makes the document itself the inherited attribute container.
    /// </summary>
    public class DocumentProxy : AttributesProxy
    {
        /// <summary>
        /// Transaction handed to each PageProxy and returned by Stock.
        /// </summary>
        ITransaction m_Storage;
        IDocument m_Document;
        IPage[] m_Pages;
        int m_PageCount;

        /// <summary>
        /// Leaves everything unset, so attribute reads return empty strings; configuration and
        /// StartBlock use this before any document is bound.
        /// </summary>
        public DocumentProxy()
        {
            // empty
        }

        //---------------------------------------------------------------------

        public DocumentProxy(ITransaction storage, IDocument document) 
        {
            SetDocument(storage, document);
        }

        //---------------------------------------------------------------------

        public override string ToString()
        {
            return string.Format("Document {0}", m_Document.Index);
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Internal - hidden from Script users
        /// </summary>
        public IDocument Document
        {
            get
            {
                // Reading always throws NotSupportedException after logging, so scripts cannot
                // reach the underlying IDocument; the setter still stores a value but logs an
                // error.
                Trace.WriteLine("Access to internal property Document.Document not supported in this version.", LogSubSys.ERROR);
                throw new NotSupportedException(StringTable.GetString("AccessNotSupported"));
            }

            set
            {
                Trace.WriteLine("Property should not be changed by script.", LogSubSys.ERROR);
                m_Document = value;
            }
        }

        //---------------------------------------------------------------------

        public ITransaction Stock
        {
            get
            {
                return m_Storage;
            }
            set
            {
                Trace.WriteLine("Property should not be changed by script.", LogSubSys.ERROR);
                m_Storage = value;
            }
        }

        //---------------------------------------------------------------------

        public int PageCount
        {
            get
            {
                return m_PageCount;
            }
        }

        //---------------------------------------------------------------------

        public IPage[] Pages
        {
            get
            {
                return m_Pages;
            }
        }

        //---------------------------------------------------------------------

        internal new void FlushBuffer()
        {
            // A document in the ClosedLocked state is not written back, and its dirty state stays
            // as it was because base.FlushBuffer, which clears it, is skipped.
            if (m_Document != null && m_Document.DocState == DocState.ClosedLocked)
                return;
            base.FlushBuffer();
        }

        //---------------------------------------------------------------------

        internal void SetDocument(ITransaction storage, IDocument document)
        {
            // Binding the same document again does nothing and keeps its buffered attribute
            // values.
            if (document == m_Document)
                return;
            if (document == null)
            {
                m_Storage = null;
                m_Document = null;
                m_Pages = null;
                m_PageCount = 0;
                SetAttributeContainer(null);
            }
            else
            {
                // Page count, pages and the attribute buffer are all read while one StockReadLock
                // on the storage is held.
                using (StockReadLock readLock = new StockReadLock(storage))
                {
                    m_Storage = storage;
                    m_Document = document;

                    m_PageCount = m_Document.PageCount;
                    IPage[]	pages = document.Pages;
                    // The array is sized from PageCount and filled from document.Pages up to it,
                    // e.g. a count of 3 wraps pages[0] to pages[2].
                    m_Pages = new IPage[m_PageCount];
                    for (int j = 0; j < m_PageCount; j++)
                        m_Pages[j] = new PageProxy(pages[j], storage);

                    SetAttributeContainer(document);
                }
            }
        }
    }

    /// <summary>
    /// Adds Choices for fields whose type is a list.
    /// </summary>
    public class FieldProxyWithChoices : FieldProxy
    {
        public FieldProxyWithChoices(Field field) : base(field)
        {
            // empty
        }

        public System.Collections.IList Choices
        {
            get
            {
                // Only a FieldTypeList field has choices; any other type, or no field at all,
                // throws NullReferenceException with a localized message that names the field when
                // there is one.
                if (m_Field != null && m_Field.FieldType is Nordaza.Scan.Indexing.FieldTypes.FieldTypeList)
                    return (m_Field.FieldType as Nordaza.Scan.Indexing.FieldTypes.FieldTypeList).Choices;
                else if (m_Field == null)
                    throw new NullReferenceException(StringTable.GetString("MemberChoicesNotAvailable"));
                else
                    throw new NullReferenceException(String.Format(StringTable.GetString("MemberChoicesNotAvailableForField_0"), m_Field.Name));
            }
        }
    }

    /// <summary>
    /// Thin script wrapper over a Field: Name, DisplayName, Count and the value methods check for a
    /// null field, while Length, Scale, Unit, ReadOnly, Visible, SkipFocus and IndexArea use
    /// m_Field directly.
    /// </summary>
    public class FieldProxy
    {
        protected Field m_Field;
        /// <summary>
        /// Index of the value the script is working on, set by the host through SetCurrent; the
        /// public setter also stores it but logs an error.
        /// </summary>
        private int m_Current;

        //---------------------------------------------------------------------

        public FieldProxy(Field field)
        {
            Field = field;
        }

        //---------------------------------------------------------------------

        public override string ToString()
        {
            return string.Format("Field {0}", Name);
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Internal - hidden from Script users
        /// </summary>
        internal Field Field
        {
            get
            {
                return m_Field;
            }
            set
            {
                m_Field = value;
            }
        }

        //---------------------------------------------------------------------

        public string Name
        {
            get
            {
                if (m_Field != null)
                    return m_Field.Name;
                else
                    return "";
            }
        }

        //---------------------------------------------------------------------

        public string DisplayName
        {
            get
            {
                if (m_Field != null)
                    return m_Field.DisplayName;
                else
                    return "";
            }
            set
            {
                if (m_Field != null)
                    m_Field.DisplayName = value;
            }
        }

        //---------------------------------------------------------------------

        public int Count
        {
            get
            {
                if (m_Field != null)
                    return m_Field.Count;
                else
                    return 0;
            }
        }

        //---------------------------------------------------------------------

        public int Current
        {
            get
            {
                return m_Current;
            }
            set
            {
                Trace.WriteLine("Field index should not be changed by script.", LogSubSys.ERROR);
                m_Current = value;
            }
        }

        //---------------------------------------------------------------------

        public void SetValue(int index, object value) 
        {
            if (m_Field != null)
                m_Field.SetValue(index, value);
        }

        //---------------------------------------------------------------------

        public object GetValue(int index) 
        {
            if (m_Field != null){
                // An IndexingPair is wrapped in a new IndexingPairProxy on each call, so two reads
                // give different wrapper objects; other values are returned as the field holds
                // them.
                if(m_Field.GetValue(index) is IndexingPair)
                    return new IndexingPairProxy(m_Field.GetValue(index) as IndexingPair);

                return m_Field.GetValue(index);
            }
            else
                return null;
        }

        //---------------------------------------------------------------------

        public object Value
        {
            get
            {
                // Value is shorthand for the entry at index 0.
                return GetValue(0);
            }

            set
            {
                SetValue(0, value);
            }
        }

        //---------------------------------------------------------------------

        public int Length
        {
            get
            {
                // Length maps onto the field's Precision.
                return m_Field.Precision;
            }
            set
            {
                m_Field.Precision = value;
            }
        }

        //---------------------------------------------------------------------

        public int Scale
        {
            get
            {
                return m_Field.Scale;
            }
            set
            {
                m_Field.Scale = value;
            }
        }

        //---------------------------------------------------------------------

        public String Unit
        {
            get
            {
                return m_Field.Unit;
            }
            set
            {
                m_Field.Unit = value;
            }
        }

        //---------------------------------------------------------------------

        public bool ReadOnly
        {
            get
            {
                return m_Field.ReadOnly;
            }
            set
            {
                m_Field.ReadOnly = value;
            }
        }

        //---------------------------------------------------------------------

        public bool Visible
        {
            get
            {
                return m_Field.Visible;
            }
            set
            {
                m_Field.Visible = value;
            }
        }

        //---------------------------------------------------------------------

        public bool SkipFocus
        {
            get
            {
                return m_Field.SkipFocus;
            }
            set
            {
                m_Field.SkipFocus = value;
            }
        }

        //---------------------------------------------------------------------

        public System.IO.MemoryStream GetZoneImage()
        {
            return GetZoneImage(ZoneEncoding.Auto);
        }

        //---------------------------------------------------------------------

        public System.IO.MemoryStream GetZoneImage(ZoneEncoding encoding)
        {
            return Field.GetZoneImage(encoding);
        }

        //---------------------------------------------------------------------

        public Rect IndexArea
        {
            get
            {
                return m_Field.IndexArea;
            }
            set
            {
                m_Field.IndexArea = value;
            }
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Internal - hidden from Script users
        /// </summary>
        internal void SetCurrent(int index) 
        {
            // Stores the index without the error log entry that the public Current setter writes.
            m_Current = index;
        }
    }
}
