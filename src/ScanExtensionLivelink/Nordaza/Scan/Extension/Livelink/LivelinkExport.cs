/*
 * Stores a scanned document as a node in a remote document repository through an ILapiSession,
 * using one of two paths: REST or LAPI. Save takes the session from SessionManager and picks the
 * path from SessionManager.UseRESTImplementation. Each path can first resolve barcode data, then
 * prepare the target folder or workflow attachment folder and build the document name. Under the
 * transaction's read lock it renders the pages to temporary files and uploads them as one
 * document, a new version, or a compound document with one child per page. It then sets attributes
 * and can start a workflow. Failures undo the node or version that was added and come back as
 * ARCHIVE_ERROR with a message, while user refusals return USER_CANCEL or CANCEL.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;

using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using Nordaza.Scan.Export;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.Extension.Livelink.LAPI;


namespace Nordaza.Scan.Extension.Livelink {
    /// <summary>
    /// The fixed Guid gives COM clients a stable class identity, so changing it breaks existing
    /// registrations of this class.
    /// </summary>
    [ComVisible(true), Guid("4AD26924-3F2B-4b0c-80C2-EE99D22DF141")]
    public class LivelinkExport : ILivelinkExport {

        /// <summary>
        /// A missing session is taken to mean the user cancelled the login. Both out values are
        /// reset, and USER_CANCEL is returned without touching the document.
        /// </summary>
        public EResult Save(IExportLivelinkConfig a_config, IDocument document, ITransaction transaction, IIndexingValues indexingValues, out int exportedBytes, out string errMessage) {
            if (SessionManager.Session == null) {
                Trace.WriteLine("User pressed cancel");
                errMessage = "";
                exportedBytes = 0;
                return EResult.USER_CANCEL;
            }
            else
                return Save(SessionManager.Session, a_config, document, transaction, indexingValues, out exportedBytes, out errMessage);
        }

        /// <summary>
        /// Only the dispatch happens here. Both implementations take the same arguments and fill
        /// the same out values.
        /// </summary>
        public EResult Save(ILapiSession session, IExportLivelinkConfig a_config, IDocument document, ITransaction transaction, IIndexingValues indexingValues, out int exportedBytes, out string errMessage) {

            if (SessionManager.UseRESTImplementation) {
                return SaveUsingRestImpl(session, a_config, document, transaction, indexingValues, out exportedBytes, out errMessage);
            } else {
                return SaveUsingLapiImpl(session, a_config, document, transaction, indexingValues, out exportedBytes, out errMessage);
            }
        }

        /// <summary>
        /// Checks whether the node exists before uploading. It then either adds a version to the
        /// existing node or creates a new node together with its content in one call. Workflows are
        /// started through the session directly, with no loaded map.
        /// </summary>
        public EResult SaveUsingRestImpl(ILapiSession session, IExportLivelinkConfig a_config, IDocument document, ITransaction transaction, IIndexingValues indexingValues, out int exportedBytes, out string errMessage) {
            EResult result = EResult.OK;
            errMessage = "";
            exportedBytes = 0;

            // Starts as the result of CheckNodeExists, so true means the node already existed.
            // CreateObject later overwrites it through its out parameter. Both rollbacks read true
            // as "keep the node and remove only the added version", and attributes are updated
            // only while it is true.
            bool IntermediateObjectCreated = false;
            // These two hold the uploaded node for the compound children, the workflow alias or
            // copy, and the outer rollback. A node id of 0 tells the outer handler there is
            // nothing left to undo.
            long intermediateVolume = 0;
            long intermediateNodeId = 0;
            // Set once a new version or release was added to a node that already existed.
            bool versionCreated = false;

            // The as-cast gives null for any other IExportLivelinkConfig implementation, and that
            // case is reported as NullConfigValueError through the outer catch.
            var config = a_config as ExportLivelinkConfig;

            try {

                if (config == null) {
                    throw new Exception(StringTable.GetString("NullConfigValueError"));
                }

                // FolderManager supplies the target VolID and ID and builds the document and
                // workflow names. Its VolID and ID may be redirected to the workflow attachment
                // folder below.
                var folderManager = new FolderManager(config, indexingValues, document, transaction);

                #region Fetch barcode values
                // The barcode must be a decimal integer string: "00123" becomes 123, while "12A"
                // makes Convert.ToInt32 throw, which is caught and logged. Any failure returns
                // ARCHIVE_ERROR here, before a folder or node is created, and the finally block
                // releases the read lock on every path.
                if (config.LinkByBarcode) {
                    transaction.ReadLock();

                    var barcode = document.DocumentIndex.Index; // Index section contains found barcode value

                    try {
                        if (barcode.Length <= 0) {
                            throw new Exception(StringTable.GetString("BarcodeIndexNotset"));
                        }
                        var id = Convert.ToInt32(barcode);
                        if (!folderManager.FetchBarcodeValues(id)) {
                            errMessage = string.Format(StringTable.GetString("BarcodeDataNotFetched"), barcode);
                            result = EResult.ARCHIVE_ERROR;
                        }
                    }
                    catch (Exception exc) {
                        Trace.WriteLine(string.Format(StringTable.GetString("BarcodeDataNotFetched"), barcode) + exc.Message, "2.LOGSEV");
                        Trace.WriteLine(exc.StackTrace);
                        errMessage = exc.Message;
                        result = EResult.ARCHIVE_ERROR;
                    }
                    finally {
                        transaction.ReadUnlock();
                    }

                    if (result != EResult.OK) {
                        return result;
                    }
                }
                #endregion

                #region workflow

                // In Only mode the workflow starts first, and the document is stored directly in
                // its attachment folder, so no regular folder is created. With LinkByBarcode set
                // this block is skipped, and because the next condition also excludes Only mode,
                // neither a workflow nor a folder is prepared.
                if ((config.StartWorkflow) && (config.WorkflowAttachment == EWorkflowAttachment.Only) && (!config.LinkByBarcode)) {
                    var workflowName = folderManager.GetWorkflowName(config, indexingValues, document, transaction);
                    session.StartWorkflow(workflowName, null, config.WorkflowID, indexingValues, document);
                    folderManager.VolID = 0;
                    folderManager.ID = session.attachmentFolder;
                }
                #endregion

                #region object creation

                // The condition reduces to "no workflow, or a workflow in any mode other than
                // Only".
                if ((!config.StartWorkflow) || ((config.WorkflowAttachment != EWorkflowAttachment.Only) && (config.StartWorkflow))) {
                    folderManager.CreateFolder(config, indexingValues, document, transaction);
                }

                // generae final archive document name    
                // document name
                var objName = folderManager.GetDocumentName(config, indexingValues, document, transaction);

                //export  
                try {
                    // The lock is held across rendering and upload. It is released at the end of
                    // the using block, before the cancel return, or in the outer catch, so each
                    // path releases it once.
                    transaction.ReadLock();

                    IImageExportFactory exportFactory = new ImageExportFactory();

                    using (IImageExport imageExport = exportFactory.GetImageExport(null, document, config.ExportConfig)) {
                        // check compondDocument
                        bool isCompound = !imageExport.IsMultipageAvailable && document.PageCount > 1;
                        ILapiObjectInfo targetObject;
                        // targetObject is only filled here when the node exists. Otherwise it is
                        // assigned later by CreateObject, and the inner rollback checks it for
                        // null.
                        IntermediateObjectCreated = session.CheckNodeExists(folderManager.ID, objName, out targetObject);

                        if (IntermediateObjectCreated) {
                            // With AlreadyExists set, an existing node gets a new version.
                            // VersionWarning asks the user first: Yes continues, No returns
                            // USER_CANCEL, and Cancel or closing the box returns CANCEL. Without
                            // AlreadyExists the export fails with "Already exists" before anything
                            // is uploaded.
                            if (config.AlreadyExists) {
                                if (config.VersionWarning) {
                                    string msg = string.Format(StringTable.GetString("Already exists"), objName) + " " + StringTable.GetString("Create new version");
                                    DialogResult warningResult = MessageBox.Show(SessionManager.Instance.Parent, msg, Caption.EnterpriseScan, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                                    // yes -> version
                                    if (warningResult == DialogResult.Yes) { }  // create version for existing object - nothing special to do here
                                    else {
                                        transaction.ReadUnlock();
                                        // A workflow started in Only mode has no document yet, so
                                        // it is stopped and deleted. Otherwise it would be left
                                        // behind when the user declines.
                                        if (config.StartWorkflow && config.WorkflowAttachment == EWorkflowAttachment.Only && (!config.LinkByBarcode) && session.workId != -1) {
                                            session.StopWorkflow(session.workId);
                                            session.DeleteWorkflow(session.workId);
                                        }
                                        return (warningResult == DialogResult.No) ? EResult.USER_CANCEL : EResult.CANCEL;
                                    }
                                }
                            }   // we have found an existing handle and are not allowed to overwrite it
                            else {
                                throw new Exception(string.Format(StringTable.GetString("Already exists"), objName));
                            }
                        }

                        // One generator is shared by all pages and branches. Its Directory, File
                        // and, for compound pages, Extension are reassigned before each Init.
                        IFilenameGenerator filemanager = new GeneratorSaveDoc();

                        try {
                            if (!isCompound) {
                                DateTime now = DateTime.Now;
                                // The temp name joins the day, month, year and tick count with no
                                // separators. It has no extension until Path.ChangeExtension
                                // appends one, and the tick count is what keeps successive names
                                // apart.
                                string tmpFile = Path.GetTempPath() + now.Day + now.Month + now.Year + now.Ticks;
                                bool TransparentPdf = false;
                                string contentType = imageExport.MimeType;

                                try {
                                    // If any page carries raw PDF bytes, the whole document is
                                    // uploaded as that PDF instead of rendered images. ExportPdf
                                    // refuses documents with more than one page.
                                    TransparentPdf = IsPdfExport(document);
                                    if (TransparentPdf) {
                                        tmpFile = Path.ChangeExtension(tmpFile, ".pdf");
                                        ExportPdf(document, tmpFile);
                                        contentType = "application/pdf";
                                    }
                                    else {
                                        tmpFile = Path.ChangeExtension(tmpFile, imageExport.FileExtension);
                                        // Only exporters that implement IExportPageCount are told
                                        // the page count before Init.
                                        if (imageExport is IExportPageCount)
                                            (imageExport as IExportPageCount).PageCount = document.PageCount;
                                        filemanager.Directory = Path.GetDirectoryName(tmpFile);
                                        filemanager.File = Path.GetFileName(tmpFile);
                                        imageExport.FilenameGenerator = filemanager;

                                        // Init must come before the Export calls, and Done
                                        // finishes the file. The value Done returns is cast to int
                                        // and reported as exportedBytes.
                                        imageExport.Init();

                                        for (int i = 0; i < document.PageCount; i++) {
                                            var page = document.PageAt(i);

                                            // Pages with color data are exported from Data_Raw;
                                            // all others from Data.
                                            if (page.Image.ColorDataAvailable) {
                                                imageExport.Export(document.PageAt(i).Image.Data_Raw);
                                            }
                                            else {
                                                imageExport.Export(document.PageAt(i).Image.Data);
                                            }
                                        }
                                        exportedBytes = (int)imageExport.Done();
                                    }

                                    // An existing node receives the file as a new version, and
                                    // versionCreated tells the inner rollback to remove it. A new
                                    // node is created with the file as its content in a single
                                    // call.
                                    if (IntermediateObjectCreated) {
                                        session.CreateVersion(targetObject.volumeId, targetObject.nodeId, tmpFile, contentType);
                                        versionCreated = true;
                                    }
                                    else {
                                        targetObject = session.CreateObject(folderManager.VolID, folderManager.ID, EObjectType.Document, objName, config.StrictArchiveMode, indexingValues, out IntermediateObjectCreated, tmpFile, document);
                                    }

                                    // Stored before attributes are updated, so the outer rollback
                                    // and the workflow steps can find the node even if a later
                                    // step fails.
                                    intermediateVolume = targetObject.volumeId;  //store for compound document nodes
                                    intermediateNodeId = targetObject.nodeId;

                                    if (IntermediateObjectCreated)
                                        UpdateObjectAttributes(session, targetObject.volumeId, targetObject.nodeId, indexingValues, document);

                                    // A temp file that cannot be deleted is only logged, so a
                                    // successful upload is not rolled back because of a leftover
                                    // file.
                                    try { File.Delete(tmpFile); }
                                    catch (Exception e) {
                                        Trace.WriteLine(e.Message);
                                        Trace.WriteLine(e.StackTrace);
                                    }
                                }
                                catch {
                                    // On failure the temp file is removed and the exception goes
                                    // on to the inner rollback below.
                                    File.Delete(tmpFile);
                                    throw;
                                }
                            }
                            else {
                                // This branch is only reached for a new node or for an existing
                                // one with AlreadyExists set, since the other case threw above. An
                                // existing node gets a new release, while a new one is created as
                                // an empty container. Each page then becomes a child document.
                                Trace.WriteLine("compound document", "7.LOGSEV");
                                if (IntermediateObjectCreated) {
                                    if (config.AlreadyExists) {
                                        Trace.WriteLine("compound document - CreateRelease call", "7.LOGSEV");
                                        session.CreateRelease(targetObject.volumeId, targetObject.nodeId, objName);
                                        versionCreated = true;
                                    }
                                }
                                else {
                                    targetObject = session.CreateObject(folderManager.VolID, folderManager.ID, EObjectType.CompoundDocument, objName, config.StrictArchiveMode, indexingValues, out IntermediateObjectCreated, (string)null, document);
                                }

                                // update
                                if (IntermediateObjectCreated)
                                    UpdateObjectAttributes(session, targetObject.volumeId, targetObject.nodeId, indexingValues, document);

                                intermediateNodeId = targetObject.nodeId;
                                intermediateVolume = targetObject.volumeId;
                                // create subnodes

                                for (int i = 0; i < document.PageCount; i++) {
                                    // create every page
                                    DateTime now = DateTime.Now;
                                    // Each page gets its own temp file, named from the date and
                                    // tick count like the single-file case, and deleted after its
                                    // child is created.
                                    string tmpFile = Path.GetTempPath() + now.Day + now.Month + now.Year + now.Ticks;
                                    tmpFile = Path.ChangeExtension(tmpFile, imageExport.FileExtension);

                                    try {
                                        filemanager.Directory = Path.GetDirectoryName(tmpFile);
                                        filemanager.File = Path.GetFileName(tmpFile);
                                        filemanager.Extension = imageExport.FileExtension;

                                        imageExport.FilenameGenerator = filemanager;

                                        // Init runs once per page because each page is a separate
                                        // file. exportedBytes is overwritten on each pass, so it
                                        // ends with the size Done reports for the last page.
                                        imageExport.Init();
                                        IPage page = document.PageAt(i);
                                        if (page.Image.ColorDataAvailable) {
                                            imageExport.Export(document.PageAt(i).Image.Data_Raw);
                                        }
                                        else {
                                            imageExport.Export(document.PageAt(i).Image.Data);
                                        }
                                        exportedBytes = (int)imageExport.Done();

                                        bool pageCreated = false;

                                        // Children are named by their 1-based position and the
                                        // extension joined with a dot. For example, the third page
                                        // is "3." followed by filemanager.Extension.
                                        string pageName = String.Format("{0}.{1}", i + 1, filemanager.Extension);
                                        session.CreateObject(intermediateVolume, intermediateNodeId, EObjectType.Document, pageName, config.StrictArchiveMode, indexingValues, out pageCreated, tmpFile, document);

                                        try { File.Delete(tmpFile); }
                                        catch (Exception e) {
                                            Trace.WriteLine(e.Message);
                                            Trace.WriteLine(e.StackTrace);
                                        }
                                    }
                                    catch {
                                        File.Delete(tmpFile);
                                        throw;
                                    }
                                }
                            }
                        }
                        catch {
                            // Inner rollback: a newly created node is deleted, and for a node that
                            // already existed only a version this call added is removed. Clearing
                            // intermediateNodeId stops the outer handler from rolling back a
                            // second time.
                            if ((targetObject != null) && (targetObject.nodeId > 0)) {
                                // A null targetObject or a non-positive node id means no node was
                                // found or created, so nothing is undone.
                                if (!IntermediateObjectCreated) {
                                    Trace.WriteLine("rollback: deleting object");
                                    session.DeleteObject(targetObject.volumeId, targetObject.nodeId);
                                    intermediateNodeId = 0;
                                }
                                else {
                                    if (versionCreated)
                                        session.DeleteVersion(targetObject.volumeId, targetObject.nodeId, 0);
                                    intermediateNodeId = 0;
                                }
                            }
                            throw;
                        }
                        // The normal release of the read lock after the upload succeeds.
                        transaction.ReadUnlock();
                    }
                }
                catch {
                    // Undoes a workflow started in Only mode, which now has no document. It then
                    // releases the read lock and rethrows to the outermost catch, which sets
                    // ARCHIVE_ERROR.
                    if (config.StartWorkflow &&
                        config.WorkflowAttachment == EWorkflowAttachment.Only
                        && (!config.LinkByBarcode)) {
                        if (session.workId != -1) {
                            session.StopWorkflow(session.workId);
                            session.DeleteWorkflow(session.workId);
                        }
                    }
                    transaction.ReadUnlock();
                    throw;
                }

                // For the Alias and Copy modes the workflow starts only after the node exists.
                // Alias puts a reference named objName plus "_Alias" into the new workflow's
                // attachment folder, while Copy passes the node id directly to StartWorkflow.
                if (config.StartWorkflow &&
                    config.WorkflowAttachment != EWorkflowAttachment.Only) {
                    var workflowName = folderManager.GetWorkflowName(config, indexingValues, document, transaction);

                    if (config.WorkflowAttachment == EWorkflowAttachment.Alias) {
                        session.StartWorkflow(workflowName, null, config.WorkflowID, indexingValues, document);
                        ILapiObjectInfo aliasObjectInfo = session.CreateReference(intermediateVolume, intermediateNodeId, 0, session.attachmentFolder, objName + "_Alias", EReferenceType.Alias);
                    }
                    else if (config.WorkflowAttachment == EWorkflowAttachment.Copy) {
                        session.StartWorkflow(workflowName, new[] { intermediateNodeId }, config.WorkflowID, indexingValues, document);
                    }
                }
                #endregion
            }
            catch (Exception e) {
                // Every exception ends here and is turned into ARCHIVE_ERROR with its message.
                // Node rollback happens only in None or Alias mode and only while
                // intermediateNodeId is still positive. That mostly means failures after the inner
                // block, such as starting the workflow or creating the alias.
                Trace.WriteLine(e.Message, "2.LOGSEV");
                Trace.WriteLine(e.StackTrace);
                errMessage = e.Message;
                result = EResult.ARCHIVE_ERROR;

                // remove object if it were created
                if ((config != null) && ((config.WorkflowAttachment == EWorkflowAttachment.None) || (config.WorkflowAttachment == EWorkflowAttachment.Alias)) && (intermediateNodeId > 0)) {
                    if (!IntermediateObjectCreated) {
                        Trace.WriteLine("rollback: deleting object");
                        session.DeleteObject(-2000, intermediateNodeId);
                    }
                    else {
                        session.DeleteVersion(-2000, intermediateNodeId, 0);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Differs from the REST path in three ways. The node is created or found up front by
        /// CreateObject with no content, and the file is uploaded afterwards as a version.
        /// Workflows go through a map loaded with LoadWorkFlowMap, which must be freed with
        /// FreeLoadedWorkFlowMap.
        /// </summary>
        public EResult SaveUsingLapiImpl(ILapiSession session, IExportLivelinkConfig a_config, IDocument document, ITransaction transaction, IIndexingValues indexingValues, out int exportedBytes, out string errMessage) {
            EResult result = EResult.OK;
            errMessage = "";
            exportedBytes = 0;

            // Set only after the single-file CreateVersion succeeds. The inner rollback removes a
            // version from an existing node only when this is true, and compound page uploads
            // never set it.
            bool committed = false;
            // Tracks whether LoadWorkFlowMap ran, so the map is loaded at most once per call. The
            // catch handlers and the normal end free it when this is set.
            bool folderLoaded = false;

            var config = a_config as ExportLivelinkConfig;

            try {
                if (config == null) {
                    throw new Exception(StringTable.GetString("NullConfigValueError"));
                }

                var folderManager = new FolderManager(config, indexingValues, document, transaction);

                #region Fetch barcode values
                if (config.LinkByBarcode) {
                    transaction.ReadLock();
                    var barcode = document.DocumentIndex.Index; // Index section contains found barcode value
                    try {
                        if (barcode.Length <= 0) {
                            throw new Exception(StringTable.GetString("BarcodeIndexNotset"));
                        }
                        var barcodeId = Convert.ToInt32(barcode);
                        if (!folderManager.FetchBarcodeValues(barcodeId)) {
                            errMessage = string.Format(StringTable.GetString("BarcodeDataNotFetched"), barcode);
                            result = EResult.ARCHIVE_ERROR;
                        }
                    }
                    catch (Exception exc) {
                        Trace.WriteLine(string.Format(StringTable.GetString("BarcodeDataNotFetched"), barcode) + exc.Message, "2.LOGSEV");
                        Trace.WriteLine(exc.StackTrace);
                        errMessage = exc.Message;
                        result = EResult.ARCHIVE_ERROR;
                    }
                    finally {
                        transaction.ReadUnlock();
                    }

                    if (result != EResult.OK) {
                        return result;
                    }
                }
                #endregion

                #region workflow

                // In Only mode the workflow map is loaded here rather than started, so the
                // document can go into the attachment folder. The workflow itself is started after
                // the upload.
                if ((config.StartWorkflow) && (config.WorkflowAttachment == EWorkflowAttachment.Only) && (!config.LinkByBarcode)) {
                    var workflowName = folderManager.GetWorkflowName(config, indexingValues, document, transaction);
                    if (!folderLoaded) {
                        session.LoadWorkFlowMap(config.WorkflowVolID, config.WorkflowID, config.WorkflowVersion,
                                    workflowName, indexingValues, document);
                        folderLoaded = true;
                    }
                    folderManager.VolID = 0;
                    folderManager.ID = session.attachmentFolder;
                }
                #endregion

                // Because this is forced to false, both BPM guards further down are always true in
                // this method, and pages and versions are always created.
                config.StartBpmProcess = false;

                #region object creation

                if ((!config.StartWorkflow) || ((config.WorkflowAttachment != EWorkflowAttachment.Only) && (config.StartWorkflow))) {
                    folderManager.CreateFolder(config, indexingValues, document, transaction);
                }

                // generae final archive document name    
                // document name
                var objName = folderManager.GetDocumentName(config, indexingValues, document, transaction);

                //export  
                long volId = 0;
                long id = 0;
                try {
                    transaction.ReadLock();

                    IImageExportFactory exportFactory = new ImageExportFactory();

                    using (IImageExport imageExport = exportFactory.GetImageExport(null, document, config.ExportConfig)) {
                        // check compondDocument
                        bool isCompound = !imageExport.IsMultipageAvailable && document.PageCount > 1;
                        bool objectAlreadyExisted = false;
                        ILapiObjectInfo objInfo = null;
                        // Creates the node with no content, or finds the existing one, which
                        // objectAlreadyExisted reports. volId and id are kept for the workflow
                        // steps after the using block.
                        objInfo = session.CreateObject(folderManager.VolID, folderManager.ID, isCompound ? EObjectType.CompoundDocument : EObjectType.Document, objName, config.StrictArchiveMode, indexingValues, out objectAlreadyExisted, string.Empty);
                        volId = objInfo.volumeId;
                        id = objInfo.nodeId;

                        // The prompt works as in the REST path, but a cancel returns without
                        // removing anything. An existing compound node gets a new release before
                        // its pages are added.
                        if (objectAlreadyExisted) {
                            if (config.AlreadyExists) {
                                if (config.VersionWarning) {
                                    string msg = string.Format(StringTable.GetString("Already exists"), objName) + " " + StringTable.GetString("Create new version");
                                    DialogResult warningResult = MessageBox.Show(SessionManager.Instance.Parent, msg, Caption.EnterpriseScan, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                                    // yes -> version
                                    if (warningResult == DialogResult.Yes) { }  // create version for existing object - nothing special to do here
                                    else {
                                        transaction.ReadUnlock();
                                        return (warningResult == DialogResult.No) ? EResult.USER_CANCEL : EResult.CANCEL;
                                    }
                                }
                                if (isCompound) {
                                    session.CreateRelease(volId, id, objName);
                                }
                            }   // we have found an existing handle and are not allowed to overwrite it
                            else {
                                throw new Exception(string.Format(StringTable.GetString("Already exists"), objName));
                            }
                        }

                        IFilenameGenerator filemanager = new GeneratorSaveDoc();

                        try {
                            if (isCompound) {
                                #region compound document export

                                IFilenameGenerator tmpfilemanager = filemanager;
                                // Attributes are set on the compound container before any children
                                // are created, and each child gets its own attributes after its
                                // version is uploaded.
                                UpdateObjectAttributes(session, objInfo.volumeId, objInfo.nodeId, indexingValues, document);

                                for (int i = 0; i < document.PageCount; i++) {
                                    DateTime now = DateTime.Now;
                                    string tmpPageFile = Path.GetTempPath() + now.Day + now.Month + now.Year + now.Ticks;
                                    tmpPageFile = Path.ChangeExtension(tmpPageFile, imageExport.FileExtension);

                                    try {

                                        tmpfilemanager.Directory = Path.GetDirectoryName(tmpPageFile);
                                        tmpfilemanager.File = Path.GetFileName(tmpPageFile);
                                        tmpfilemanager.Extension = imageExport.FileExtension;
                                        imageExport.FilenameGenerator = tmpfilemanager;

                                        imageExport.Init();
                                        IPage page = document.PageAt(i);

                                        if (page.Image.ColorDataAvailable) {
                                            imageExport.Export(document.PageAt(i).Image.Data_Raw);
                                        }
                                        else {
                                            imageExport.Export(document.PageAt(i).Image.Data);
                                        }

                                        exportedBytes = (int)imageExport.Done();
                                        if ((config.StartWorkflow || !config.StartBpmProcess) || (config.BpmProcessAttachment != EBpmProcessAttachment.Only)) {
                                            bool pageCreated = false;

                                            // Each child is created empty, and its page file is
                                            // then uploaded as a version with the exporter's MIME
                                            // type.
                                            ILapiObjectInfo pageInfo = session.CreateObject(volId, id, EObjectType.Document, String.Format("{0}.{1}", i + 1, tmpfilemanager.Extension), config.StrictArchiveMode, indexingValues, out pageCreated, string.Empty);
                                            session.CreateVersion(pageInfo.volumeId, pageInfo.nodeId, tmpPageFile, imageExport.MimeType);

                                            UpdateObjectAttributes(session, pageInfo.volumeId, pageInfo.nodeId, indexingValues, document);
                                        }

                                        try { File.Delete(tmpPageFile); }
                                        catch (Exception e) {
                                            Trace.WriteLine(e.Message);
                                            Trace.WriteLine(e.StackTrace);
                                        }
                                    }
                                    catch {
                                        File.Delete(tmpPageFile);
                                        throw;
                                    }
                                }
                                #endregion
                            }
                            else {
                                #region non compound export

                                DateTime now = DateTime.Now;
                                string tmpFile = Path.GetTempPath() + now.Day + now.Month + now.Year + now.Ticks;
                                bool TransparentPdf = false;
                                string contentType = imageExport.MimeType;

                                try {
                                    TransparentPdf = IsPdfExport(document);
                                    if (TransparentPdf) {
                                        tmpFile = Path.ChangeExtension(tmpFile, ".pdf");
                                        ExportPdf(document, tmpFile);
                                        contentType = "application/pdf";
                                    }
                                    else {
                                        tmpFile = Path.ChangeExtension(tmpFile, imageExport.FileExtension);

                                        if (imageExport is IExportPageCount)
                                            (imageExport as IExportPageCount).PageCount = document.PageCount;

                                        filemanager.Directory = Path.GetDirectoryName(tmpFile);
                                        filemanager.File = Path.GetFileName(tmpFile);
                                        imageExport.FilenameGenerator = filemanager;

                                        imageExport.Init();

                                        for (int i = 0; i < document.PageCount; i++) {
                                            var page = document.PageAt(i);

                                            if (page.Image.ColorDataAvailable) {
                                                imageExport.Export(document.PageAt(i).Image.Data_Raw);
                                            }
                                            else {
                                                imageExport.Export(document.PageAt(i).Image.Data);
                                            }
                                        }
                                        exportedBytes = (int)imageExport.Done();
                                    }

                                    // A new node gets attributes before the version is uploaded.
                                    // Attributes are applied again after CreateVersion for both
                                    // new and existing nodes.
                                    if ((config.StartWorkflow || !config.StartBpmProcess) || (config.BpmProcessAttachment != EBpmProcessAttachment.Only)) {
                                        if (!objectAlreadyExisted) {
                                            UpdateObjectAttributes(session, objInfo.volumeId, objInfo.nodeId, indexingValues, document);
                                        }
                                        session.CreateVersion(objInfo.volumeId, objInfo.nodeId, tmpFile, contentType);
                                        committed = true;

                                        UpdateObjectAttributes(session, objInfo.volumeId, objInfo.nodeId, indexingValues, document);
                                    }
                                    try { File.Delete(tmpFile); }
                                    catch (Exception e) {
                                        Trace.WriteLine(e.Message);
                                        Trace.WriteLine(e.StackTrace);
                                    }
                                }
                                catch {
                                    File.Delete(tmpFile);
                                    throw;
                                }
                                #endregion
                            }
                        }
                        catch {
                            // A node this call created is deleted. For one that existed, only the
                            // version added by the single-file upload is removed, and the workflow
                            // map is freed before rethrowing.
                            if (!objectAlreadyExisted) {
                                Trace.WriteLine("rollback: deleting object");
                                session.DeleteObject(objInfo.volumeId, objInfo.nodeId);
                            }
                            else if (committed) {
                                session.DeleteVersion(objInfo.volumeId, objInfo.nodeId, 0);
                            }
                            if (folderLoaded) {
                                session.FreeLoadedWorkFlowMap();
                            }
                            throw;
                        }
                        transaction.ReadUnlock();
                    }
                }
                catch {
                    // Releases the read lock once for any failure in the export block, since the
                    // inner handler rethrows without unlocking.
                    transaction.ReadUnlock();
                    throw;
                }

                // The map is loaded here if Only mode did not already load it. In Alias mode the
                // reference is created before the workflow starts, and Copy passes the node id to
                // StartWorkflow.
                if (config.StartWorkflow &&
                    config.WorkflowAttachment != EWorkflowAttachment.Only) {
                    var workflowName = folderManager.GetWorkflowName(config, indexingValues, document, transaction);

                    if (!folderLoaded) {
                        session.LoadWorkFlowMap(config.WorkflowVolID, config.WorkflowID, config.WorkflowVersion,
                                    workflowName, indexingValues, document);
                        folderLoaded = true;
                    }

                    if (config.WorkflowAttachment == EWorkflowAttachment.Alias) {
                        ILapiObjectInfo aliasObjectInfo = session.CreateReference(volId, id, 0, session.attachmentFolder, objName + "_Alias", EReferenceType.Alias);
                        session.StartWorkflow(workflowName, null, -1);
                    }
                    else if (config.WorkflowAttachment == EWorkflowAttachment.Copy) {
                        session.StartWorkflow(workflowName, new[] { id }, -1);
                    }
                }
                else if (config.StartWorkflow && config.WorkflowAttachment == EWorkflowAttachment.Only) {
                    // In Only mode the document is already in the attachment folder, so starting
                    // the workflow with the map loaded earlier is all that remains.
                    var workflowName = folderManager.GetWorkflowName(config, indexingValues, document, transaction);

                    if (folderLoaded) {
                        session.StartWorkflow(workflowName, null, -1);
                    }
                }
                if (folderLoaded) {
                    // free workflow map
                    session.FreeLoadedWorkFlowMap();
                }
                #endregion
            }
            catch (Exception e) {
                // Only the workflow map is freed here. Nodes are removed only by the inner
                // handler, so a failure while starting the workflow leaves the uploaded node in
                // place.
                Trace.WriteLine(e.Message, "2.LOGSEV");
                Trace.WriteLine(e.StackTrace);
                errMessage = e.Message;
                result = EResult.ARCHIVE_ERROR;
                if (folderLoaded) session.FreeLoadedWorkFlowMap();
            }
            return result;
        }
        #region private Methods

        /// <summary>
        /// Returns true as soon as any page holds raw PDF data. A document with no pages returns
        /// false.
        /// </summary>
        private bool IsPdfExport(IDocument document) {
            if (document.PageCount > 0) {
                for (int i = 0; i < document.PageCount; i++) {
                    IPage ipage = document.PageAt(i);
                    if (PageIsTransparentPdf(ipage))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only pages with color data are checked. The first four raw bytes are read as ASCII and
        /// compared with "%PDF" ignoring case, and the buffer must be longer than four bytes, so a
        /// buffer of exactly "%PDF" returns false.
        /// </summary>
        private bool PageIsTransparentPdf(IPage page) {
            if (page.Image.ColorDataAvailable) {
                byte[] bytes = page.Image.GetRawBytes();
                string 	pdfString = "%PDF";
                if (bytes.Length > pdfString.Length) {
                    string startString = System.Text.Encoding.ASCII.GetString(bytes, 0, pdfString.Length);
                    return 0 == String.Compare(pdfString, startString, StringComparison.OrdinalIgnoreCase);
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the first page's raw bytes to the file unchanged. It is only reached after
        /// IsPdfExport found a PDF page, so page 0 exists, and a second page makes it throw.
        /// </summary>
        private void ExportPdf(IDocument document, string filename) {
            if (document.PageCount > 1) {
                Trace.WriteLine("Documents that include a pdf file must not have additional pages.", "2.LOGSEV");
                throw new Exception(Stringtable.PdfDocumentWithPages);
            }

            IPage page = document.PageAt(0);
            File.WriteAllBytes(filename, page.Image.GetRawBytes());
        }

        /// <summary>
        /// Passes the call straight to the session; both export paths route their attribute updates
        /// through it.
        /// </summary>
        private void UpdateObjectAttributes(ILapiSession session, long volumeId, long nodeId, IIndexingValues indexingValues, IDocument document) {
            session.UpdateObjectAttributes(volumeId, nodeId, indexingValues, document);
        }

        #endregion
    }
}
