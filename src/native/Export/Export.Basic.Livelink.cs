/*
 * Supplies small fixed-behaviour hooks and helpers used by the export, configuration-dialog and
 * module-startup code. The export element hooks report fixed answers: they always have
 * configuration, are never default, and return a set element type. The export source lifecycle
 * hooks report success, and the record hooks return a fixed validation code and "not modified",
 * while sending save and load to one shared routine per record kind. The COM handle accessors read
 * the interface pointer stored in a handle's first eight bytes and raise a COM error when it is
 * null. The remaining helpers cover MFC dialog plumbing, checked unsigned arithmetic, string and
 * buffer cleanup, and resetting the static state used while the module starts up.
 */
using ATL;
using ATL.AppWizSupport.ConfigurationDialogs;
using ATL.AppWizSupport.Configuration_DialogsLib;
using ATL.AppWizSupport.Registry;
using ATL.Configuration.Admin;
using ATL.Configuration.DocEntry;
using ATL.Containers;
using ATL.DPF;
using ATL.ErrorReporting;
using ATL.xattr;
using ATLComPtr;
using IXATTRLib_Scan;
using IXCONFIGLib_Scan;
using ScanDocumentModel;
using ScanExtensionCustom;
using ScanExtensionLivelink;
using ScanExtensionOracle;
using std;
using System;
using System.Runtime.InteropServices;
using System.Security;
using _IDModel;
using _ProtocolEntry;

internal unsafe partial class Module1
{
    /// <summary>
    /// Returns true whatever the record holds, so every channel state is treated as having
    /// configuration; its IsDefault counterpart below always returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ChannelStateHasConfiguration(ChannelStateRecord* e)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ChannelStateIsDefault(ChannelStateRecord* e)
    {
        return false;
    }

    /// <summary>
    /// Channel, link, line and list states all report ArchivingAction; layout and marker states are
    /// the only ones below that report a different type.
    /// </summary>
    internal unsafe static EExportElementType ChannelStateGetElementType(ChannelStateRecord* e)
    {
        return EExportElementType.ArchivingAction;
    }

    /// <summary>
    /// Each of the five export source lifecycle hooks (Initialize, Terminate, BeginExport,
    /// EndExport, Export) returns 0 without reading its arguments, so callers always see success
    /// and nothing is exported through them.
    /// </summary>
    internal unsafe static int ExportSourceConfigInitialize(ExportSourceConfig* e)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigTerminate(ExportSourceConfig* e)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigBeginExport(ExportSourceConfig* e, IExportContext* context)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigEndExport(ExportSourceConfig* e)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigExport(ExportSourceConfig* e, IMainFrameCallback* callback, ScanDocumentModel.ITransaction* transaction, IExportSource* source, IExportContext* context)
    {
        return 0;
    }

    /// <summary>
    /// Returns the same negative HRESULT for every input; attributes and sink are never read, so
    /// nothing is ever posted to the message sink.
    /// </summary>
    internal unsafe static int HashRecordValidate(HashRecord* e, CAttrContainer* attributes, CCRMessageSink* sink)
    {
        return -2147467263;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool HashRecordIsModified(HashRecord* e)
    {
        return false;
    }

    /// <summary>
    /// Save and Load share one routine, ens, and differ only in the action value, so a change to
    /// ens affects both directions at once. The cast reinterprets the record pointer with no
    /// conversion, so ens reads the record's memory as that element type.
    /// </summary>
    internal unsafe static int HashRecordSaveConfig(HashRecord* e, IConfigNode* a_pNode)
    {
        return ens((CElementFactoryDeleteBookmarked.CElement*)e, a_pNode, HashRecord.EConfigProcAction.Save);
    }

    internal unsafe static int HashRecordLoadConfig(HashRecord* e, IConfigNode* a_pNode)
    {
        return ens((CElementFactoryDeleteBookmarked.CElement*)e, a_pNode, HashRecord.EConfigProcAction.Load);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool LayoutStateHasConfiguration(LayoutStateRecord* e)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool LayoutStateIsDefault(LayoutStateRecord* e)
    {
        return false;
    }

    /// <summary>
    /// Unlike the other state records, a layout state reports ArchivingContext.
    /// </summary>
    internal unsafe static EExportElementType LayoutStateGetElementType(LayoutStateRecord* e)
    {
        return EExportElementType.ArchivingContext;
    }

    /// <summary>
    /// These context-source lifecycle hooks match the export source ones: each returns 0 and
    /// ignores the element, context, callback and transaction.
    /// </summary>
    internal unsafe static int ContextSourceInitialize(le* e)
    {
        return 0;
    }

    internal unsafe static int ContextSourceTerminate(le* e)
    {
        return 0;
    }

    internal unsafe static int ContextSourceBeginExport(le* e, IExportContext* context)
    {
        return 0;
    }

    internal unsafe static int ContextSourceEndExport(le* e)
    {
        return 0;
    }

    internal unsafe static int ContextSourceExport(le* e, IMainFrameCallback* callback, ScanDocumentModel.ITransaction* transaction, IExportSource* source, IExportContext* context)
    {
        return 0;
    }

    internal unsafe static int DataRecordValidate(DataRecord* e, CAttrContainer* attributes, CCRMessageSink* sink)
    {
        return -2147467263;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool DataRecordIsModified(DataRecord* e)
    {
        return false;
    }

    /// <summary>
    /// Load and save go through the one routine enl and are told apart only by the action value.
    /// </summary>
    internal unsafe static int DataRecordSaveConfig(DataRecord* e, IConfigNode* a_pNode)
    {
        return enl((CElementFactoryEContext.CElement*)e, a_pNode, DataRecord.EConfigProcAction.Save);
    }

    internal unsafe static int DataRecordLoadConfig(DataRecord* e, IConfigNode* a_pNode)
    {
        return enl((CElementFactoryEContext.CElement*)e, a_pNode, DataRecord.EConfigProcAction.Load);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool MarkerStateHasConfiguration(MarkerStateRecord* e)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool MarkerStateIsDefault(MarkerStateRecord* e)
    {
        return false;
    }

    /// <summary>
    /// A marker state is the only record here that reports the plain Archiving type.
    /// </summary>
    internal unsafe static EExportElementType MarkerStateGetElementType(MarkerStateRecord* e)
    {
        return EExportElementType.Archiving;
    }

    internal unsafe static int ExportSourceConfigBInitialize(ExportSourceConfigB* e)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigBTerminate(ExportSourceConfigB* e)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigBBeginExport(ExportSourceConfigB* e, IExportContext* context)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigBEndExport(ExportSourceConfigB* e)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigBExport(ExportSourceConfigB* e, IMainFrameCallback* callback, ScanDocumentModel.ITransaction* transaction, IExportSource* source, IExportContext* context)
    {
        return 0;
    }

    internal unsafe static int BlockRecordValidate(BlockRecord* e, CAttrContainer* attributes, CCRMessageSink* sink)
    {
        return -2147467263;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool BlockRecordIsModified(BlockRecord* e)
    {
        return false;
    }

    /// <summary>
    /// Save and load both go through ene with the record reinterpreted as the element type, and the
    /// action value picks the direction.
    /// </summary>
    internal unsafe static int BlockRecordSaveConfig(BlockRecord* e, IConfigNode* a_pNode)
    {
        return ene((CElementFactoryDocumentPipelineSAP.CElement*)e, a_pNode, BlockRecord.EConfigProcAction.Save);
    }

    internal unsafe static int BlockRecordLoadConfig(BlockRecord* e, IConfigNode* a_pNode)
    {
        return ene((CElementFactoryDocumentPipelineSAP.CElement*)e, a_pNode, BlockRecord.EConfigProcAction.Load);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool LinkStateHasConfiguration(LinkStateRecord* e)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool LinkStateIsDefault(LinkStateRecord* e)
    {
        return false;
    }

    internal unsafe static EExportElementType LinkStateGetElementType(LinkStateRecord* e)
    {
        return EExportElementType.ArchivingAction;
    }

    internal unsafe static int ExportSourceConfigCInitialize(ExportSourceConfigC* e)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigCTerminate(ExportSourceConfigC* e)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigCBeginExport(ExportSourceConfigC* e, IExportContext* context)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigCEndExport(ExportSourceConfigC* e)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigCExport(ExportSourceConfigC* e, IMainFrameCallback* callback, ScanDocumentModel.ITransaction* transaction, IExportSource* source, IExportContext* context)
    {
        return 0;
    }

    internal unsafe static int KeyZoneRecordValidate(KeyZoneRecord* e, CAttrContainer* attributes, CCRMessageSink* sink)
    {
        return -2147467263;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool KeyZoneRecordIsModified(KeyZoneRecord* e)
    {
        return false;
    }

    /// <summary>
    /// Save and load both call emx and pass only a different action value.
    /// </summary>
    internal unsafe static int KeyZoneRecordSaveConfig(KeyZoneRecord* e, IConfigNode* a_pNode)
    {
        return emx((CElementFactoryDocumentPipeline.CElement*)e, a_pNode, KeyZoneRecord.EConfigProcAction.Save);
    }

    internal unsafe static int KeyZoneRecordLoadConfig(KeyZoneRecord* e, IConfigNode* a_pNode)
    {
        return emx((CElementFactoryDocumentPipeline.CElement*)e, a_pNode, KeyZoneRecord.EConfigProcAction.Load);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool LineStateHasConfiguration(LineStateRecord* e)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool LineStateIsDefault(LineStateRecord* e)
    {
        return false;
    }

    internal unsafe static EExportElementType LineStateGetElementType(LineStateRecord* e)
    {
        return EExportElementType.ArchivingAction;
    }

    internal unsafe static int ExportSourceConfigDInitialize(ExportSourceConfigD* e)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigDTerminate(ExportSourceConfigD* e)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigDBeginExport(ExportSourceConfigD* e, IExportContext* context)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigDEndExport(ExportSourceConfigD* e)
    {
        return 0;
    }

    internal unsafe static int ExportSourceConfigDExport(ExportSourceConfigD* e, IMainFrameCallback* callback, ScanDocumentModel.ITransaction* transaction, IExportSource* source, IExportContext* context)
    {
        return 0;
    }

    internal unsafe static int ExtentRecordValidate(ExtentRecord* e, CAttrContainer* attributes, CCRMessageSink* sink)
    {
        return -2147467263;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ExtentRecordIsModified(ExtentRecord* e)
    {
        return false;
    }

    /// <summary>
    /// Save and load both call emp, which receives the action value that picks the direction.
    /// </summary>
    internal unsafe static int ExtentRecordSaveConfig(ExtentRecord* e, IConfigNode* a_pNode)
    {
        return emp((CElementFactoryExternalStorage.CElement*)e, a_pNode, ExtentRecord.EConfigProcAction.Save);
    }

    internal unsafe static int ExtentRecordLoadConfig(ExtentRecord* e, IConfigNode* a_pNode)
    {
        return emp((CElementFactoryExternalStorage.CElement*)e, a_pNode, ExtentRecord.EConfigProcAction.Load);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ListStateHasConfiguration(ListStateRecord* e)
    {
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ListStateIsDefault(ListStateRecord* e)
    {
        return false;
    }

    internal unsafe static EExportElementType ListStateGetElementType(ListStateRecord* e)
    {
        return EExportElementType.ArchivingAction;
    }

    /// <summary>
    /// The handle's first eight bytes are taken as the interface pointer. The same read-check-raise
    /// pattern recurs in every handle accessor below.
    /// </summary>
    internal unsafe static IConfigNode* GetConfigNode(ComWrapperHandle* e)
    {
        ulong p = (ulong)(*(long*)e);
        // A null pointer is never returned normally: _com_issue_error raises a COM error, so the
        // final null return is reached only if that call returns.
        if (p != 0ul)
        {
            return (IConfigNode*)p;
        }
        _com_issue_error(-2147467261);
        return null;
    }

    /// <summary>
    /// Copies only the 8-byte pointer value, with no reference counting, which is why the matching
    /// destroy helper does nothing.
    /// </summary>
    internal unsafe static void CopyListNode(ml** _Obj, ml** e)
    {
        *(long*)_Obj = *(long*)e;
    }

    internal unsafe static void DestroyListNode(ml** _Obj)
    {
    }

    /// <summary>
    /// Returns a fixed 5000 whatever the application object holds.
    /// </summary>
    internal unsafe static uint GetAppTimeout(CWinApp* e)
    {
        return 5000u;
    }

    internal unsafe static void* GetAppHandle(CWinApp* e)
    {
        return null;
    }

    internal unsafe static uint GetAppFlags(CWinApp* e)
    {
        return 0u;
    }

    internal unsafe static void ReleaseDispatchDriver(COleDispatchDriver* e)
    {
        gmq(e);
    }

    /// <summary>
    /// ORs 0x20000 into the help ID before the lookup. For example, ID 3019 (0xBCB) becomes
    /// 0x20BCB, which is 134091.
    /// </summary>
    internal unsafe static void MfxShowHelp(HWND__* a_hWnd, uint a_uHelpID)
    {
        NLSHelpContext(a_hWnd, a_uHelpID | 0x20000, 0L);
    }

    /// <summary>
    /// Appends a backslash (character 92) only when the path is non-empty and does not already end
    /// in one, so calling it again adds nothing.
    /// </summary>
    internal unsafe static void MfxMakeBackslashEnded(PathString* a_strPath)
    {
        int p = gli((PathBuffer*)a_strPath);
        // An empty path (length 0) is left empty. "logs" becomes "logs\", and "logs\" is left
        // unchanged.
        if (p > 0 && ghq((PathBuffer*)a_strPath, p - 1) != 92)
        {
            gmt(a_strPath, (ushort)92);
        }
    }

    internal unsafe static void DestroyStdObject(ob* e)
    {
    }

    /// <summary>
    /// Frees the buffer only when it was heap-allocated. When the conversion used the caller's
    /// fixed buffer, the pointers are equal and nothing is freed. The length argument is unused.
    /// </summary>
    internal unsafe static void FreeWideConversionBuffer(ushort* pBuff, ushort* pszFixedBuffer, int nFixedBufferLength)
    {
        if (pBuff != (ushort*)((nuint)pszFixedBuffer))
        {
            free(pBuff);
        }
    }

    internal static void ThrowLastError()
    {
        uint lastError = GetLastError();
        // Positive Win32 codes are mapped into an HRESULT by keeping the low 16 bits and ORing in
        // 0x80070000, so 5 becomes 0x80070005. Zero, and values whose top bit is already set, pass
        // through unchanged.
        uint uDosErr = checked((uint)(((int)lastError > 0) ? (lastError & 0xFFFFu | 0x80070000u) : lastError));
        ThrowOnFailure((int)uDosErr);
    }

    /// <summary>
    /// Registers fbw to run at process or module exit through _atexit_m.
    /// </summary>
    internal unsafe static void RegisterExitHandler()
    {
        _atexit_m((delegate*<void>)(&fbw));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsAttributeUtilAvailable(IXATTRUtilECR* e)
    {
        return true;
    }

    internal unsafe static ESConfig* GetExternalStorageConfig(ArchivingES* e)
    {
        return (ESConfig*)dse((ArchivingBase*)e);
    }

    internal unsafe static int ExternalStorageRegisterAttributes(CElementFactoryExternalStorage* e, IAttributeTable* a_pTable)
    {
        return 0;
    }

    internal unsafe static void ExceptionLinkCleanup(AFX_EXCEPTION_LINK* e)
    {
        AfxTryCleanup();
    }

    /// <summary>
    /// Rejects a destination size of 0 or one above int.MaxValue before any copying. Valid sizes
    /// pass through to fdi with a source limit of 2147483646 characters.
    /// </summary>
    internal unsafe static int StringCchCopyW(ushort* pszDest, ulong cchDest, ushort* pszSrc)
    {
        int hr = 0;
        // A size of 0 fails and writes nothing. A size of 2147483648 fails and writes an empty
        // string into the first character.
        if (cchDest == 0 || cchDest > 2147483647L)
        {
            hr = -2147024809;
        }
        int result = hr;
        if (hr >= 0)
        {
            // Success comes only from fdi, whose result is returned as it is.
            result = fdi(pszDest, cchDest, 0L, pszSrc, 2147483646uL);
        }
        else if (cchDest > 0)
        {
            *(short*)pszDest = 0;
        }
        return result;
    }

    internal unsafe static CRuntimeClass* ExternalStorageConfigRuntimeClass()
    {
        return gny();
    }

    internal unsafe static AFX_MSGMAP* ExternalStorageGetMessageMap(CExternalStorageConfiguration* e)
    {
        return fdq();
    }

    internal unsafe static void ExternalStorageSetDirectory(CExternalStorageConfiguration* e, PathString* a_strDir)
    {
    }

    internal unsafe static void ExternalStorageUpdate(CExternalStorageConfiguration* e)
    {
    }

    internal unsafe static int ExternalStorageOnHelpInfo(CExternalStorageConfiguration* e, tagHELPINFO* pHelpInfo)
    {
        fdt(e);
        return 1;
    }

    /// <summary>
    /// Only the low 16 bits of the template ID are kept. For example, 65637 (0x10065) is passed on
    /// as 101.
    /// </summary>
    internal unsafe static int CreateDialogFromId(CDialog* e, uint nIDTemplate, CWnd* pParentWnd)
    {
        return fee(e, (ulong)(ushort)nIDTemplate, pParentWnd);
    }

    /// <summary>
    /// Adds the characters from lpszFrom up to, but not including, lpszTo to the line at index
    /// fem(e) - 1. The caller's buffer is left as it was, and the method always returns 1.
    /// </summary>
    internal unsafe static int AdmParseAddWordToLastLine(CAdmParse* e, ushort* lpszFrom, ushort* lpszTo)
    {
        ushort* wordEnd = lpszTo;
        // Saves the character at the word end so it can be put back after the temporary
        // terminator.
        int result = *wordEnd;
        *(short*)lpszTo = 0;
        fet(feo(e, fem(e) - 1), lpszFrom);
        *wordEnd = (ushort)result;
        return 1;
    }

    internal unsafe static int AdmParseGetWordCount(CAdmParse* e, int iLine)
    {
        return fes(feo(e, iLine));
    }

    /// <summary>
    /// Looks up the line, then the word within it; fez fills the type and value outputs.
    /// </summary>
    internal unsafe static ushort* AdmParseGetWord(CAdmParse* e, int iLine, int iWord, int* lpiType, int* lpiValue)
    {
        return fez(feu(feo(e, iLine), iWord), lpiType, lpiValue);
    }

    internal unsafe static IXConfig* GetXConfig()
    {
        return gog();
    }

    /// <summary>
    /// The server object is not used; only the command and the result pointer are passed on to ffs.
    /// </summary>
    internal unsafe static int AdmServerExecute(CADMServer* e, ushort* lpszCommand, ushort** result)
    {
        return ffs(lpszCommand, result);
    }

    /// <summary>
    /// Same read-check-raise accessor as the others, here for the pipe state's interface pointer.
    /// </summary>
    internal unsafe static IXConfig* GetPipeXConfig(PipeStateRecord* e)
    {
        ulong p = (ulong)(*(long*)e);
        if (p != 0ul)
        {
            return (IXConfig*)p;
        }
        _com_issue_error(-2147467261);
        return null;
    }

    /// <summary>
    /// Stores only the node pointer; the list argument is not kept. The same holds for the tree and
    /// node iterator helpers below.
    /// </summary>
    internal unsafe static ph* InitListIterator(ph* e, pj* _Pnode, pk* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EqualsString(ba* _Left, ba* _Right)
    {
        return ecc(_Left, _Right);
    }

    internal unsafe static PipeStateRecord* ConstructPipeState(PipeStateRecord* e, IXConfig* p)
    {
        *(long*)e = 0L;
        int hr = fha(e, p);
        // Any negative HRESULT raises a COM error except the one code tested here. That code is
        // tolerated, and the handle is returned possibly still null, so callers should check it.
        if (hr < 0 && hr != -2147467262)
        {
            _com_issue_error(hr);
        }
        return e;
    }

    internal unsafe static void CopyNodePointer(pj** _Obj, pj** e)
    {
        *(long*)_Obj = *(long*)e;
    }

    internal unsafe static void DestroyNodePointer(pj** _Obj)
    {
    }

    internal unsafe static void AssignNodePointer(pj** _Obj, pj** e)
    {
        *(long*)_Obj = *(long*)e;
    }

    /// <summary>
    /// Delegates the copy to fhl and returns its result. The matching destroy helper does nothing,
    /// so elements are never destroyed one by one.
    /// </summary>
    internal unsafe static CArchivingItem** CopyArchivingItems(CArchivingItem** _First, CArchivingItem** _Last, CArchivingItem** _Dest)
    {
        return fhl(_First, _Last, _Dest);
    }

    internal unsafe static void DestroyArchivingItems(CArchivingItem** _First, CArchivingItem** _Last)
    {
    }

    /// <summary>
    /// True only when dom reports a negative comparison, giving a strict "less than" order; equal
    /// strings return false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool StringLess(ba* _Left, ba* _Right)
    {
        return dom(_Left, _Right) < 0;
    }

    internal unsafe static DPConfig* GetDocumentPipelineConfig(ArchivingDP* e)
    {
        return (DPConfig*)dse((ArchivingBase*)e);
    }

    internal unsafe static pz* InitTreeIterator(pz* e, bq* _Pnode, bi* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    internal unsafe static void DestroyStreamSentry(gp.sentry* e)
    {
        fkx((gp._Sentry_base*)e);
    }

    internal unsafe static int DocumentPipelineDlgOnInitDialog(CDocumentPipelineConfigurationDlg* e)
    {
        return 1;
    }

    internal unsafe static CRuntimeClass* DocumentPipelineDlgRuntimeClass()
    {
        return gny();
    }

    internal unsafe static AFX_MSGMAP* DocumentPipelineDlgGetMessageMap(CDocumentPipelineConfigurationDlg* e)
    {
        return flo();
    }

    internal unsafe static void LateArchDlgDestroy(CLateArchPropertiesDlg* e)
    {
        gnw((CDialog*)e);
    }

    /// <summary>
    /// Returns a fixed help ID of 3019. If it is passed through MfxShowHelp, it becomes 134091.
    /// </summary>
    internal unsafe static int DocumentPipelineDlgHelpId(CDocumentPipelineConfigurationDlg* e)
    {
        return 3019;
    }

    internal unsafe static int DocumentPipelineDlgOnHelpInfo(CDocumentPipelineConfigurationDlg* e, tagHELPINFO* pHelpInfo)
    {
        flu(e);
        return 1;
    }

    internal unsafe static void DestroyEcrPipeline(ArchivingDP_ECR* e)
    {
        ehq((ArchivingDPCommon*)e);
    }

    internal unsafe static int DocumentPipelineRegisterAttributes(CElementFactoryDocumentPipeline* e, IAttributeTable* a_pTable)
    {
        return 0;
    }

    internal unsafe static int DocumentPipelineSapRegisterAttributes(CElementFactoryDocumentPipelineSAP* e, IAttributeTable* a_pTable)
    {
        return 0;
    }

    /// <summary>
    /// The byte count comes from lstrlenA, so the terminating zero is not written.
    /// </summary>
    internal unsafe static int WriteANSIFile(ushort* lpszFileName, sbyte* lpszContent)
    {
        return WriteBinaryFile(lpszFileName, (byte*)lpszContent, lstrlenA(lpszContent));
    }

    /// <summary>
    /// Returns the object's own address as the string, so the host name must sit at the very start
    /// of CHostInfo.
    /// </summary>
    internal unsafe static ba* GetHostName(CHostInfo* e)
    {
        return (ba*)e;
    }

    internal unsafe static void PushBackPath(et* e, PathString* _Val)
    {
        fnt(e, _Val);
    }

    internal unsafe static void LateArchDlgDoDataExchange(CLateArchPropertiesDlg* e, CDataExchange* pDX)
    {
    }

    internal unsafe static AFX_MSGMAP* LateArchDlgGetMessageMap(CLateArchPropertiesDlg* e)
    {
        return foo();
    }

    internal unsafe static int LateArchDlgOnHelpInfo(CLateArchPropertiesDlg* e, tagHELPINFO* pHelpInfo)
    {
        foq(e);
        return 1;
    }

    /// <summary>
    /// Returns a fixed capacity of 2048 without reading the tag.
    /// </summary>
    internal unsafe static ulong GetScanTypeTagCapacity(a.ScanTypeTag* t)
    {
        return 2048uL;
    }

    /// <summary>
    /// Both getters read the first byte of the object as a flag, and any non-zero byte gives true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool OpCodeIsDefault(COpCode* e)
    {
        return (*(sbyte*)e) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool OpCodeGetDefault(COpCode* e)
    {
        return (*(sbyte*)e) != 0;
    }

    /// <summary>
    /// Writes the flag into the first byte, which is the byte the two getters above read back.
    /// </summary>
    internal unsafe static void OpCodeSetDefault(COpCode* e, [MarshalAs(UnmanagedType.U1)] bool a_bDefault)
    {
        *(bool*)e = a_bDefault;
    }

    /// <summary>
    /// Does nothing on self-assignment, because the clear and copy steps would otherwise act on the
    /// source before it is read.
    /// </summary>
    internal unsafe static be* AssignList(be* e, be* _Right)
    {
        if (e != _Right)
        {
            fqh(e);
            SwapProxy((bj*)e, (bj*)_Right);
            be._Copy_tag _Tag = default(be._Copy_tag);
            fqn(e, _Right, _Tag);
        }
        return e;
    }

    internal unsafe static void SwapProxy(bj* _Left, bj* _Right)
    {
    }

    internal unsafe static void CopyTreeNode(bq** _Obj, bq** e)
    {
        *(long*)_Obj = *(long*)e;
    }

    internal unsafe static void AssignTreeNode(bq** _Obj, bq** e)
    {
        *(long*)_Obj = *(long*)e;
    }

    internal unsafe static ba* StringAddress(ba* _Ptr)
    {
        return _Ptr;
    }

    internal unsafe static int EContextRegisterAttributes(CElementFactoryEContext* e, IAttributeTable* a_pTable)
    {
        return 0;
    }

    internal unsafe static int EContextShowProperties(CElementFactoryEContext.CElement* e, HWND__* a_hWndParent, ScanDocumentModel.IPersistentStock* stock, tagSAFEARRAY* attributeIDs)
    {
        return 0;
    }

    internal unsafe static ba* StringPointer(ba* _Ptr)
    {
        return _Ptr;
    }

    /// <summary>
    /// Nulls the stored value after ghh so a second call does not release the same resource again.
    /// </summary>
    internal unsafe static void ReleaseResourceA(ComResourceA* e)
    {
        ghh(*(long*)e);
        *(long*)e = 0L;
    }

    internal unsafe static void ReleaseResourceB(ComResourceB* e)
    {
    }

    /// <summary>
    /// Both stock accessors follow the same read-check-raise pattern on the handle's first eight
    /// bytes.
    /// </summary>
    internal unsafe static ScanDocumentModel.IStock* GetStock(OffsetRecord* e)
    {
        ulong p = (ulong)(*(long*)e);
        if (p != 0ul)
        {
            return (ScanDocumentModel.IStock*)p;
        }
        _com_issue_error(-2147467261);
        return null;
    }

    internal unsafe static ScanDocumentModel.IPersistentStock* GetPersistentStock(PersistentStockHandle* e)
    {
        ulong p = (ulong)(*(long*)e);
        if (p != 0ul)
        {
            return (ScanDocumentModel.IPersistentStock*)p;
        }
        _com_issue_error(-2147467261);
        return null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool OracleHandleIsValid(OracleHandle* e, int @null)
    {
        if (@null != 0)
        {
            _com_issue_error(-2147467261);
        }
        return (((*(long*)e) == 0) ? ((byte)0) : ((byte)1)) != 0;
    }

    internal unsafe static rl* InitNodeIterator(rl* e, ml* _Pnode, mj* _Plist)
    {
        *(long*)e = (long)_Pnode;
        return e;
    }

    /// <summary>
    /// Single-byte counterpart of the wide-buffer cleanup: it frees the buffer only when it is not
    /// the caller's fixed buffer.
    /// </summary>
    internal unsafe static void FreeAnsiConversionBuffer(sbyte* pBuff, sbyte* pszFixedBuffer, int nFixedBufferLength)
    {
        if (pBuff != (sbyte*)((nuint)pszFixedBuffer))
        {
            free(pBuff);
        }
    }

    internal unsafe static void AssignListNode(ml** _Obj, ml** e)
    {
        *(long*)_Obj = *(long*)e;
    }

    internal unsafe static AFX_MSGMAP* IndexNotifGetMessageMap(CIndexNotif* e)
    {
        return fue();
    }

    internal unsafe static void IndexNotifOnDocuments(CIndexNotif* e, tagVARIANT* docIds, tagVARIANT* docAttrs, tagVARIANT* docCmds)
    {
    }

    internal unsafe static CRuntimeClass* DeleteBookmarkedDlgRuntimeClass()
    {
        return gny();
    }

    internal unsafe static AFX_MSGMAP* DeleteBookmarkedDlgGetMessageMap(CDeleteBookmarkedCfgDlg* e)
    {
        return fuw();
    }

    internal unsafe static int DeleteBookmarkedDlgOnHelpInfo(CDeleteBookmarkedCfgDlg* e, tagHELPINFO* pHelpInfo)
    {
        fuz(e);
        return 1;
    }

    internal unsafe static int DeleteBookmarkedRegisterAttributes(CElementFactoryDeleteBookmarked* e, IAttributeTable* a_pTable)
    {
        return 0;
    }

    /// <summary>
    /// Detects wrap-around by checking whether the sum is smaller than an operand. For example,
    /// 0xFFFFFFFF + 2 wraps to 1, and 1 &lt; 2 returns the failure code. On failure *puResult is
    /// not written.
    /// </summary>
    internal unsafe static int UIntAdd(uint uAugend, uint uAddend, uint* puResult)
    {
        uint sum = uAugend + uAddend;
        if (sum < uAddend)
        {
            return -2147024362;
        }
        *puResult = sum;
        return 0;
    }

    internal unsafe static int UIntMult(uint uMultiplicand, uint uMultiplier, uint* puResult)
    {
        // The 64-bit product cannot overflow. 65536 × 65535 = 4294901760 fits and is stored, while
        // 70000 × 70000 = 4900000000 exceeds uint.MaxValue and fails without writing *puResult.
        ulong product = (ulong)uMultiplicand * (ulong)uMultiplier;
        if (product <= uint.MaxValue)
        {
            *puResult = (uint)product;
            return 0;
        }
        return -2147024362;
    }

    /// <summary>
    /// Builds the joined data in a new 24-byte block before the old data is released. egt reads the
    /// current contents of e, so they must stay alive until the new block exists.
    /// </summary>
    internal unsafe static _bstr_t* AppendBstr(_bstr_t* e, _bstr_t* s)
    {
        _bstr_t.Data_t* ptr = (_bstr_t.Data_t*)@new(24uL);
        _bstr_t.Data_t* p;
        try
        {
            // If allocation returned null, p stays null and is reported below instead of egt being
            // called.
            p = (ptr != null) ? egt(ptr, e, s) : null;
        }
        catch
        {
            // Frees the block only when egt throws, then rethrows, so an exception leaks nothing.
            delete((void*)(ptr), 24uL);
            throw;
        }
        // A null result raises a COM error, and e keeps its old data.
        if (p == null)
        {
            _com_issue_error(-2147024882);
        }
        // Only after the new block exists is the old data released and replaced, so a failure at
        // any earlier point leaves e as it was.
        ulong oldData = (ulong)(*(long*)e);
        if (oldData != 0ul)
        {
            egv(oldData);
            *(long*)e = 0L;
        }
        *(long*)e = (long)p;
        return e;
    }

    internal unsafe static DPConfig* GetLivelinkPipelineConfig(ArchivingDPLivelink* e)
    {
        return (DPConfig*)dse((ArchivingBase*)e);
    }

    internal unsafe static void DestroyFileItem(sf* e)
    {
        fxe((ss*)e, (st*)e);
    }

    internal unsafe static void DestroyFolderItem(sg* e)
    {
        fxb((so*)e, (sr*)e);
    }

    internal unsafe static SIndItem2* IndexItemAddress(SIndItem2* _Ptr)
    {
        return _Ptr;
    }

    internal unsafe static ScanExtensionLivelink.IExportLivelinkConfig* GetLivelinkConfig(LivelinkConfigHandle* e)
    {
        ulong p = (ulong)(*(long*)e);
        if (p != 0ul)
        {
            return (ScanExtensionLivelink.IExportLivelinkConfig*)p;
        }
        _com_issue_error(-2147467261);
        return null;
    }

    /// <summary>
    /// fym destroys the items in the range using this allocator.
    /// </summary>
    internal unsafe static void DestroyIndexItemRange(sj* e, SIndItem2* _First, SIndItem2* _Last)
    {
        fym(_First, _Last, (sq*)e);
    }

    internal unsafe static void DeallocateIndexItems(sq* e, SIndItem2* _Ptr, ulong _Count)
    {
        // Each index item takes 40 bytes, so 3 items release 120 bytes.
        drm((void*)_Ptr, _Count * 40);
    }

    internal unsafe static void CopySetNode(sn** _Obj, sn** e)
    {
        *(long*)_Obj = *(long*)e;
    }

    internal unsafe static void CopyWordNode(sw** _Obj, sw** e)
    {
        *(long*)_Obj = *(long*)e;
    }

    internal unsafe static void DestroyWordNode(sw** _Obj)
    {
    }

    internal unsafe static void DestroySetNode(sn** _Obj)
    {
    }

    internal unsafe static void AssignSetNode(sn** _Obj, sn** e)
    {
        *(long*)_Obj = *(long*)e;
    }

    internal unsafe static void AssignWordNode(sw** _Obj, sw** e)
    {
        *(long*)_Obj = *(long*)e;
    }

    internal unsafe static void IgnoreException(CException* e)
    {
    }

    internal unsafe static CRuntimeClass* LivelinkDlgRuntimeClass()
    {
        return gny();
    }

    /// <summary>
    /// Runs gns on the dialog first and then gay, and always returns 1.
    /// </summary>
    internal unsafe static int LivelinkDlgOnInitDialog(CDPLivelinkCfgDlg* e)
    {
        gns((CDialog*)e);
        gay(e);
        return 1;
    }

    internal unsafe static AFX_MSGMAP* LivelinkDlgGetMessageMap(CDPLivelinkCfgDlg* e)
    {
        return gav();
    }

    internal unsafe static int LivelinkDlgOnHelpInfo(CDPLivelinkCfgDlg* e, tagHELPINFO* pHelpInfo)
    {
        gaz(e);
        return 1;
    }

    internal unsafe static int LivelinkRegisterAttributes(CElementFactoryDPLivelink* e, IAttributeTable* a_pTable)
    {
        return 0;
    }

    internal unsafe static OracleHandle* GetOracleHandle(ArchivingDPOracle* e)
    {
        return dta((ArchivingBase*)e);
    }

    internal unsafe static CRuntimeClass* OracleDlgRuntimeClass()
    {
        return gny();
    }

    internal unsafe static AFX_MSGMAP* OracleDlgGetMessageMap(CConfigOracleDp* e)
    {
        return gcj();
    }

    /// <summary>
    /// Unlike the other help handlers, which return 1 after their call, this one returns the result
    /// of gpu.
    /// </summary>
    internal unsafe static int OracleDlgOnHelpInfo(CConfigOracleDp* e, tagHELPINFO* pHelpInfo)
    {
        gcp(e);
        return gpu((CWnd*)e, pHelpInfo);
    }

    /// <summary>
    /// Returns the inverse of the global installed flag, so it is true only when that pipeline is
    /// not installed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool OraclePipelineMissing(CElementFactoryOracle* e)
    {
        return (g_OraclePipelineIsInstalled ? ((byte)0) : ((byte)1)) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool LivelinkConfigIsNull(LivelinkConfigHandle* e, int @null)
    {
        if (@null != 0)
        {
            _com_issue_error(-2147467261);
        }
        return (((*(long*)e) == 0) ? ((byte)1) : ((byte)0)) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool OracleConfigIsNull(OracleConfigHandle* e, int @null)
    {
        if (@null != 0)
        {
            _com_issue_error(-2147467261);
        }
        return (((*(long*)e) == 0) ? ((byte)1) : ((byte)0)) != 0;
    }

    internal unsafe static IExportOracleConfig* GetOracleConfig(OracleConfigHandle* e)
    {
        ulong p = (ulong)(*(long*)e);
        if (p != 0ul)
        {
            return (IExportOracleConfig*)p;
        }
        _com_issue_error(-2147467261);
        return null;
    }

    /// <summary>
    /// Clears the slot, then creates the object through gdh. As in ConstructPipeState, one failure
    /// code is tolerated and the handle may come back null.
    /// </summary>
    internal unsafe static OracleConfigHandle* CreateOracleConfig(OracleConfigHandle* e, _GUID* clsid, IUnknown* pOuter, uint dwClsContext)
    {
        *(long*)e = 0L;
        int hr = gdh(e, clsid, pOuter, dwClsContext);
        if (hr < 0 && hr != -2147467262)
        {
            _com_issue_error(hr);
        }
        return e;
    }

    internal unsafe static DPConfig* GetCustomPipelineConfig(ArchivingDPCustom* e)
    {
        return (DPConfig*)dse((ArchivingBase*)e);
    }

    internal unsafe static IExportCustomConfig* GetCustomConfig(CustomConfigHandle* e)
    {
        ulong p = (ulong)(*(long*)e);
        if (p != 0ul)
        {
            return (IExportCustomConfig*)p;
        }
        _com_issue_error(-2147467261);
        return null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool StringNotEqualsWide(ba* _Left, ushort* _Right)
    {
        return !EqualsWideString(_Left, _Right);
    }

    /// <summary>
    /// True only when the generic pipeline flag is false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CustomPipelineMissing(CElementFactoryDPCustom* e)
    {
        return (g_GenericPipelineIsInstalled ? ((byte)0) : ((byte)1)) != 0;
    }

    internal unsafe static int CustomRegisterAttributes(CElementFactoryDPCustom* e, IAttributeTable* a_pTable)
    {
        return 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CustomConfigIsNull(CustomConfigHandle* e, int @null)
    {
        if (@null != 0)
        {
            _com_issue_error(-2147467261);
        }
        return (((*(long*)e) == 0) ? ((byte)1) : ((byte)0)) != 0;
    }

    /// <summary>
    /// Same pattern as CreateOracleConfig, using gej: it clears first, raises on failure and
    /// tolerates the one code.
    /// </summary>
    internal unsafe static CustomConfigHandle* CreateCustomConfig(CustomConfigHandle* e, _GUID* clsid, IUnknown* pOuter, uint dwClsContext)
    {
        *(long*)e = 0L;
        int hr = gej(e, clsid, pOuter, dwClsContext);
        if (hr < 0 && hr != -2147467262)
        {
            _com_issue_error(hr);
        }
        return e;
    }

    /// <summary>
    /// Calls RawDllMain with reason 1 and returns the same object; DetachRawDllMain below makes the
    /// matching call with reason 0.
    /// </summary>
    internal unsafe static PostRawDllMain* AttachRawDllMain(PostRawDllMain* e)
    {
        RawDllMain(0L, 1u, 0L);
        return e;
    }

    internal unsafe static void DetachRawDllMain()
    {
        RawDllMain(0L, 0u, 0L);
    }

    /// <summary>
    /// Always throws, wrapping both the primary and the nested exception so neither is lost.
    /// </summary>
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new b.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new b.ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    /// <summary>
    /// True only when the stored reason value is above 1, so values 0 and 1 give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        return __scrt_native_dllmain_reason > 1;
    }

    /// <summary>
    /// Always returns 0, whatever cookie it is given.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static int KeepAliveCallback(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInitializationNeeded()
    {
        // Returns true when gfe() holds and dlx is false, or when gff() holds, dmd is false and
        // the startup state is 0. In every other case it returns false.
        return (((!gfe() || dlx) && (!gff() || dmd || __scrt_current_native_startup_state != 0)) ? ((byte)0) : ((byte)1)) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool GetStartupFlag()
    {
        return dlv;
    }

    /// <summary>
    /// These reset helpers put the shared static counters, the initialized flag and the four
    /// progress fields back to their starting values.
    /// </summary>
    internal static void ResetRetryCount()
    {
        retryCount = 0;
    }

    internal static void ResetPendingCount()
    {
        pendingCount = 0;
    }

    internal static void ResetInitialized()
    {
        isInitialized = false;
    }

    /// <summary>
    /// Each progress field is set to NotStarted, independently of the others.
    /// </summary>
    internal static void ResetTertiaryProgress()
    {
        tertiaryProgress = b.Progress.NotStarted;
    }

    internal static void ResetPrimaryProgress()
    {
        primaryProgress = b.Progress.NotStarted;
    }

    internal static void ResetQuaternaryProgress()
    {
        quaternaryProgress = b.Progress.NotStarted;
    }

    internal static void ResetSecondaryProgress()
    {
        secondaryProgress = b.Progress.NotStarted;
    }

    [SecuritySafeCritical]
    internal unsafe static void InitializeDefaultDomain(b.LanguageSupport* e)
    {
        // ggg receives the message to use if setting up the default appdomain fails, and gfi runs
        // only after ggg returns.
        ggg((tq*)e, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        gfi();
    }
}
