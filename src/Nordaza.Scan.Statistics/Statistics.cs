/*
 * Counts pages scanned, deleted and archived, plus archived kilobytes, for one run of the scan
 * client, and stores them in a per-year XML file. The constructor subscribes to the stock's page
 * events, picks and probes a directory, loads or creates the document, and appends a new session
 * element. It then starts a timer that calls Save every 1,800,000 ms (1*60*30*1000, thirty
 * minutes). Counter methods and event handlers update fields under lock(this) and set the dirty
 * flag. Save copies the counters into the session element and writes the file only while the flag
 * is set.
 */
using System;
using System.Xml;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Diagnostics;

using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Statistics
{
   /// <summary>
   /// statistics for scanapplication
   /// </summary>
   public class Statistics : IStatistics, IDisposable
   {
      /// <summary>
      /// Holds the directory with a trailing separator at first, then the full XML file path once
      /// the file name is appended.
      /// </summary>
      private string m_filePath = null;
      private string m_logDir;
      private XmlDocument m_doc;
      private XmlElement m_session = null;
      private System.Threading.Timer m_timer;

      private long m_scanned = 0;
      private long m_deleted = 0;
      private long m_archived = 0;
      private long m_archivedKiloBytes = 0;
      /// <summary>
      /// Set by every counter change and cleared only after a successful write, so Save skips disk
      /// access when nothing changed.
      /// </summary>
      private bool m_isDirty = false;
     
      public Statistics(PersistentStock persistentStock, string sLogPath)
      {
         // Subscribing here means the stock keeps a reference to this object for as long as it
         // lives.
         persistentStock.PageCreate += new PageCreatedEventHandler(PageScanned);
         persistentStock.PageRemoved += new PageChangeEventHandler(PageDeleted);
         string _DefaultPath = System.IO.Path.Combine(
                  System.Environment.GetFolderPath( System.Environment.SpecialFolder.LocalApplicationData ),
                           @"AlraVia\Enterprise Scan\Reporting\" );

         if (!string.IsNullOrEmpty(sLogPath))
         {
             try
             {
                 // The trailing separator lets file names be appended directly; environment
                 // variables such as %TEMP% are expanded next.
                 m_filePath = sLogPath + Path.DirectorySeparatorChar;
                 m_filePath = System.Environment.ExpandEnvironmentVariables( m_filePath );
                 // GetPathRoot returns an empty string for a relative path like "logs", so
                 // relative paths fall back to the default directory.
                 if (Path.GetPathRoot( m_filePath ).Length <= 0)
                 {
                     // We have to roll back to our LocalApplicationData directory
                     m_filePath = _DefaultPath;
                 }
                 // Check if we can create necessary directories and write to them
                 DirectoryInfo di = Directory.CreateDirectory(m_filePath);
                 // A probe file is created and deleted to prove write access; any failure lands in
                 // the catch and switches to the default directory.
                 FileStream test = new FileStream(m_filePath + "test.bin", FileMode.Create);
                 test.Close();
                 File.Delete(m_filePath + "test.bin");
                 Trace.WriteLine("using non-default reporting path: '" + m_filePath + "' - ", "4.LOGSEV");    
             }
             catch (Exception ex)
             {
                 Trace.WriteLine("failed to access directory: '" + m_filePath + "' - " + ex);  
                 m_filePath = _DefaultPath;
                 Trace.WriteLine("using default directory: " + m_filePath);
                 DirectoryInfo di = Directory.CreateDirectory(m_filePath);
             }
         }
         else
         {
            m_filePath = _DefaultPath;
            DirectoryInfo di = Directory.CreateDirectory(m_filePath);
         }
         m_logDir = m_filePath;
         var year = DateTime.Now.ToString("yyyy");
         // The year is read once at construction, so a run that crosses a year boundary keeps
         // writing to the file it started with.
         m_filePath = m_filePath + "Statistics_ScanClient_" + year + ".xml";
         m_doc = new XmlDocument();
         try
         {
            m_doc.Load(m_filePath);
         }
         catch (FileNotFoundException)
         {
            // A missing file silently starts a fresh root; other load errors, such as malformed
            // XML, also start fresh but warn the user, and the next save replaces the old file.
            m_doc.AppendChild(m_doc.CreateElement("statistics"));
         }
         catch (Exception)
         {
            m_doc.AppendChild(m_doc.CreateElement("statistics"));
            // Display message
            ShowError("Error during opening file: \n\n" + m_filePath + "\n\nNew file will be created.");
         };

         try
         {
            // The startDate uses the "u" sortable format with invariant culture, so it reads the
            // same on any machine locale.
            m_session = m_doc.CreateElement("session");
            m_session.SetAttribute("domain", System.Environment.UserDomainName);
            m_session.SetAttribute("machine", System.Environment.MachineName);
            m_session.SetAttribute("user", System.Environment.UserName);
            m_session.SetAttribute("startDate", DateTime.Now.ToString("u", DateTimeFormatInfo.InvariantInfo));
            // The child elements start empty so Save can fill them through the m_session indexer
            // by name.
            m_session.AppendChild(m_doc.CreateElement("ScannedPages"));
            m_session.AppendChild(m_doc.CreateElement("DeletedPages"));
            m_session.AppendChild(m_doc.CreateElement("ArchivedPages"));
            m_session.AppendChild(m_doc.CreateElement("ArchivedKB"));

            // Appending under the existing root keeps every earlier session in the file.
            m_doc.DocumentElement.AppendChild(m_session);
         }
         catch (Exception)
         {
            ShowError("Current session data can't be added to file: \n\n" + m_filePath);
         }

         // Init safe timer
         m_timer = new System.Threading.Timer(new TimerCallback(Save), null, 1 * 60 * 30 * 1000, 1 * 60 * 30 * 1000);
      }

      /// <summary>
      /// The finalizer forces the dirty flag so a final save writes the endDate even when no
      /// counter changed since the last save.
      /// </summary>
      ~Statistics()
      {
         if (m_timer != null)
         {
            m_timer.Dispose();
           
            m_timer = null;
 
            lock (this)
            {
               m_isDirty = true;
            }
    
            Save(null);
         }
      }

      /// <summary>
      /// Stops autosaving and saves any changes not yet written.
      /// </summary>
      public void Dispose()
      {
         // The null check turns repeated Dispose calls into no-ops; the final Save writes only if
         // something changed.
         if (m_timer != null)
         {
            m_timer.Dispose();
            m_timer = null;
            Save(null);
         }
      }

      /// <summary>
      /// Runs on the timer thread as well as from Dispose and the finalizer; the lock keeps it from
      /// interleaving with counter updates.
      /// </summary>
      private void Save(object state)
      {
         try
         {
            lock (this)
            {
               if (!m_isDirty)
               {
                  return;
               }

               m_session.SetAttribute("endDate", DateTime.Now.ToString("u", DateTimeFormatInfo.InvariantInfo));
               m_session["ScannedPages"].InnerText = m_scanned.ToString("d", NumberFormatInfo.InvariantInfo);
               m_session["DeletedPages"].InnerText = m_deleted.ToString("d", NumberFormatInfo.InvariantInfo);
               m_session["ArchivedPages"].InnerText = m_archived.ToString("d", NumberFormatInfo.InvariantInfo);
               m_session["ArchivedKB"].InnerText = m_archivedKiloBytes.ToString("d", NumberFormatInfo.InvariantInfo);

               // The whole document, earlier sessions included, is rewritten; a failed write
               // leaves the flag set, so the next tick tries again.
               m_doc.Save(m_filePath);
               m_isDirty = false;
            }
         }
         catch (Exception)
         {
            // Errors are reported through ShowError even when Save runs on the timer thread.
            ShowError("Error during saving file: \n\n" + m_filePath);
         }
      }

      /// <summary>
      /// set autosave time
      /// </summary>
      public int AutoSave
      {
         // The value is in milliseconds and is used for both the due time and the period.
         set { m_timer.Change(value, value); }
      }

      /// <summary>
      /// Store number of scanned pages
      /// </summary>
      /// <param name="sender">Senderobject</param>
      /// <param name="page">Iscanpages containing information about scanned Pages</param>
      private void PageScanned(object sender, IPage page)
      {
         lock (this)
         {
            m_scanned++;
            m_isDirty = true;
         }
      }

      /// <summary>
      /// Store number of deleted pages
      /// </summary>
      /// <param name="sender">sender Object</param>
      /// <param name="page">deleted pages as array</param>
      private void PageDeleted(object sender, IPage[] page)
      {
         lock (this)
         {
            // Adds the array length, so one event removing three pages counts 3; an empty array
            // adds nothing.
            m_deleted += page.Length;
            m_isDirty = true;
         }
      }

      /// <summary>
      /// Store number of archived pages
      /// </summary>
      /// <param name="pages">number of archives pages</param>
      public void PageArchived(int pages)
      {
         lock (this)
         {
            // No range check is made, so a negative count lowers the total.
            m_archived += pages;
            m_isDirty = true;
         }
      }

      /// <summary>
      /// set number of archivedKB
      /// </summary>
      /// <param name="kBytes">amount of archived bytes</param>
      public void ArchivedKBytes(long kBytes)
      {
         lock (this)
         {
            m_archivedKiloBytes += kBytes;
            m_isDirty = true;
         }
      }

      /// <summary>
      /// Show errors in standarized way.
      /// </summary>
      /// <param name="errorText">Text which should be shown as error</param>
      protected virtual void ShowError(string errorText)
      {
         // The method is virtual, so a subclass can report errors without a message box.
         MessageBox.Show(errorText, "Statistics", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }

   }
}
