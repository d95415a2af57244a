/*
 * Declares the COM-visible contract that script hosts call: one-time setup, scan, archive and
 * manual-operation commands by name, configuration import and export that report failure through
 * ErrorMessage, and Exit.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessingScript
{
    [Guid("4066D64D-06E7-4E09-86EF-DF3E2AF042C4")]
    [ComVisible(true)]
    public interface IScanProcessingScript
    {
        // methods
        void Init();
        void Scan(string profile);
        void Archive(string profile);
        void ManualOperation(string operation);
        bool ExportConfiguration(string strOutputPath, bool bOverWriteFile);
        bool ImportConfiguration(string strInputPath, bool bReplace);

        //properties
        string ErrorMessage { get; set; }
        void Exit();

        string GetProfileId(string profilename);
        void SetSilentArchiveMode(int nSilentArchiveMode);
    }
}
