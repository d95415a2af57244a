/*
 * Acts as a profile that forwards a release to a COM profile created by CLSID, passing on the
 * archive ID, note, note format and export settings it was built with. ExecuteRelease creates that
 * object, copies the settings onto its output interface and calls its ExecuteRelease. When the
 * callback can signal completion, a handler is attached that copies the object's document ID and
 * error code into DocId and Error. Most other profile members return null, an empty value or a
 * cancel result, so only the constructor, ExecuteRelease and the two result properties carry
 * behaviour.
 */
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.Export;
using Nordaza.Scan.ScanCore.Operations;
using Nordaza.Scan.ScanProcessing;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Nordaza.Scan.Extension.SC2SAP
{
    /// <summary>
    /// this profile is used for the dynamic SC2SAP data change (MCQP)
    /// 
    /// It redirects Execute[Output] to NORDAZAScanServiceProfile
    /// 
    /// </summary>
    public class ArchivingProfile : IProfileInfo
    {
        private string m_ArchiveID, m_Note, m_NoteFormat;
        private ExportConfig m_ExportConfig;
        // our reference to the NORDAZAScanServiceProfile
        private object m_profile;
        // indicates whether the profile has been rescanned
        private bool m_bRescan;
        private INotifyFinished m_Finished;
        private string m_DocId;
        private string m_ErrorId;


        /// <summary>
        /// Only stores the values; nothing is validated or sent anywhere until ExecuteRelease runs.
        /// </summary>
        public ArchivingProfile(string ArchiveID, string Note, string NoteFormat, ExportConfig ExportConfig)
        {
            m_ArchiveID = ArchiveID;
            m_Note = Note;
            m_ExportConfig = ExportConfig;
            m_NoteFormat = NoteFormat;
            m_bRescan = false;
        }
        #region IProfileInfo Members

        /// <summary>
        /// Stored for callers; nothing in this class reads it.
        /// </summary>
        public bool Rescan
        {
            get
            {
                return m_bRescan;
            }
            set
            {
                m_bRescan = value;
            }
        }

        #region "not implemented"
        public string ProcessingID
        {
            get
            {
                return null;
            }
            set
            {

            }
        }

        public string GetSubProfileUID(ESubProfileType eType)
        {
            return null;
        }

        public ConfigureScannerAction ConfigureScanner(IntPtr HWND)
        {
            return ConfigureScannerAction.ActionCancel;
        }

        public string InputID
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public string UID
        {
            get
            {
                return null;
            }
        }

        public void ExecuteInput(DocumentModel.IPersistentStock persistentStock, IntPtr HWND,
            IManualOperationCallback operationCallback, ThreadPrio threadPrio)
        {
        }

        public string ExportID
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public string Name
        {
            get
            {
                return null;
            }
        }
        #endregion "not implemented"

        public void ExecuteRelease(DocumentModel.IDocumentSelection documentSelection,
            Nordaza.Scan.ScanProcessing.IIndexingValues indexingValues, IntPtr HWND,
            Nordaza.Scan.ScanCore.Operations.IManualOperationCallback operationCallback)
        {
            // Each call creates a fresh COM instance from this CLSID and replaces m_profile, so
            // the finished handler reads results from whatever instance the latest call created.
            Guid clsid = new Guid("A88E7929-3896-4D98-A441-C3AF90F6212E");
            Type type = Type.GetTypeFromCLSID(clsid);
            m_profile = Activator.CreateInstance(type);
            IProfileInfoOutput profileOutput = m_profile as IProfileInfoOutput;
            // If the object lacks the output interface, nothing is forwarded and no handler is
            // attached, so DocId and Error keep their earlier values, which are null on a new
            // instance.
            if (profileOutput == null)
            {
                Trace.WriteLine("ArchivingProfile.cs ExecuteRelease: Invalid IProfileInfoOutput");
                return;
            }

            // These are assigned before the delegated ExecuteRelease so the inner profile has them
            // when that call starts.
            profileOutput.ExportConfig = m_ExportConfig;
            profileOutput.ArchiveID = m_ArchiveID;
            profileOutput.Note = m_Note;
            profileOutput.NoteFormat = m_NoteFormat;

            // The same object is cast to IProfileInfo, and the cast throws if the object
            // implements the output interface but not this one. The incoming indexing values are
            // not passed on; null is sent instead.
            IProfileInfo profile = (IProfileInfo)m_profile;
            profile.ExecuteRelease(documentSelection, null, HWND, operationCallback);

            // if we have a Finish event we have to setup an eventhandler now
            if (operationCallback is INotifyFinished)
            {
                // The handler is attached only after the delegated call returns, and only when the
                // callback implements INotifyFinished; otherwise DocId and Error are never filled
                // by this object.
                m_Finished = operationCallback as INotifyFinished;
                m_Finished.FinishedEvent += 
                    new FinishedDelegate(ArchivingProfile_FinishedEvent);
            }
        }

        public void SetSubProfileUID(ESubProfileType eType, string UID)
        {
        }

        public Clients.ConfigManager.IConfigNode IndexingConfiguration
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// not implemented
        /// </summary>
        public string ScannerName
        {
            get
            {
                return "<  implemnt property IProfileInfo.ScannerName  >";
            }
        }
        /// <summary>
        /// not implemented
        /// </summary>
        public string ExporterName
        {
            get
            {
                return "<  implemnt property IProfileInfo.ExporterName  >";
            }
        }

        public void ExecuteInputInsert(DocumentModel.IPersistentStock persistentStock, DocumentModel.IDocument selectedDoc,
            IntPtr HWND, IManualOperationCallback operationCallback, int index)
        {
        }

        public void ExecuteSelectedInput(DocumentModel.IDocumentSelection documentSelection, IntPtr HWND, IManualOperationCallback operationCallback)
        {
        }

        public void ExecuteDragnDropInput(DocumentModel.IPersistentStock persistentStock,
            DocumentModel.IDocument documentSelection, IntPtr HWND, IManualOperationCallback operationCallback, ThreadPrio threadPrio, int index)
        {
        }

        public void RestoreInputSubProfile()
        {
        }

        #endregion

        #region our additional functions
        /// <summary>
        /// documentID of the SAProuter component document (or empty string if error)
        /// </summary>
        public string DocId
        {
            get
            {
                return m_DocId;
            }
        }
        /// <summary>
        /// errorcode or empty string (if no error)
        /// the errorcode is defined in IOutputResult
        /// 
        /// comes from LODOC_ARC
        /// </summary>
        public string Error
        {
            get
            {
                return m_ErrorId;
            }
            // Callers may overwrite the code; the finished handler also replaces it.
            set
            {
                m_ErrorId = value;
            }
        }
        #endregion


        #region protected help functions
        /// <summary>
        /// event handler for "Execution finished"
        /// 
        /// save the restults
        /// </summary>
        private void ArchivingProfile_FinishedEvent()
        {
            // Detaches first so the handler runs once per subscription; removing a new delegate
            // instance works because delegate equality compares target and method.
            m_Finished.FinishedEvent -= new FinishedDelegate(ArchivingProfile_FinishedEvent);
            IProfileInfoOutput profileOutput = m_profile as IProfileInfoOutput;
            if (profileOutput == null)
            {
                Trace.WriteLine("ArchivingProfile.cs ArchivingProfile_FinishedEvent: Invalid IProfileInfoOutput");
                return;
            }
            // DocId is copied as reported. Error is stored as the decimal text of its numeric
            // value, so a code of 3 becomes "3".
            m_DocId = profileOutput.DocId;
            m_ErrorId = ((int)profileOutput.Error).ToString();
        }
        #endregion



    }
}
