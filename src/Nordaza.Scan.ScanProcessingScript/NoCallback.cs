/*
 * Supplies a callback that lets a caller block until an operation ends. The operation calls
 * Finished, which sets a manual-reset event, and WaitForFinish waits on that event. Progress is
 * ignored and Canceled always answers false, so work is never asked to stop early.
 */
using System;
using System.Threading;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;

namespace Nordaza.Scan.ScanProcessingScript
{
  internal class NoCallback : IManualOperationCallback
  {
    private ManualResetEvent m_Finished;
    private int m_nSilentArchiveMode;
    private bool boolSilentScanOfFax = false;

    public NoCallback(int nSilentArchiveMode)
    {
      m_Finished = new ManualResetEvent(false);
      m_nSilentArchiveMode = nSilentArchiveMode;
    }

    public NoCallback()
    {
      m_Finished = new ManualResetEvent(false);
      m_nSilentArchiveMode = 0;
    }

    public void Progress(int done, int total)
    {

    }

    public bool Canceled
    {
      get
      { 
        return false;
      }
    }

    public void Finished(IDocumentSelection selection)
    {
      m_Finished.Set();
    }

    public int SilentArchiveMode
    {
      get
      {
        return m_nSilentArchiveMode;
      }
    }

    public void WaitForFinish()
    {
      // Waits with no timeout, so the caller blocks until Finished runs; being a manual-reset
      // event, any later wait returns at once.
      m_Finished.WaitOne();
    }

    public bool SilentScanOfFax
    {
      get
      {
        return boolSilentScanOfFax;
      }
      set
      {
        boolSilentScanOfFax = value;
      }
    }
  }
}
