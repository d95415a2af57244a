/*
 * Produces page thumbnails as PNG files on disk and hands them to callers through a callback,
 * generating missing ones on a single background thread. AddRequest derives a file name from the
 * size, image UID and timestamp; if that file exists it is loaded and the callback fires at once,
 * otherwise a Job is pushed onto a shared stack and recorded as pending so repeated requests join
 * the same job. ThumbnailGeneratorThread pops jobs from ThumbnailCache, scales the page image,
 * saves it and fires the Job's callback. ThumbnailCleanupThread separately deletes PNG files whose
 * image UID no longer belongs to any live page. Queue and pending-map access is serialized by
 * locking the single ThumbnailCache instance.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using Nordaza.Clients.ConfigManager;
using XImaging;

using IDocument             = Nordaza.Scan.DocumentModel.IDocument;
using IPage                 = Nordaza.Scan.DocumentModel.IPage;
using Page                  = Nordaza.Scan.DocumentModel.Page;
using IStock                = Nordaza.Scan.DocumentModel.IStock;
using ITransaction          = Nordaza.Scan.DocumentModel.ITransaction;
using StockReadLock         = Nordaza.Scan.DocumentModel.StockReadLock;
using IAttrImage            = Nordaza.Scan.DocumentModel.IAttrImage;

namespace Nordaza.Scan.View.ThumbnailCache
{
	/// Encapsulates the information about an asynchronous thumbnail generation
	/// request.
	///
    internal delegate void ThumbnailReady(
		IAttrImage imgAttr, 
		XImaging.XImage image, 
		int timestamp);

	/// <summary>
	/// One thumbnail request: it holds the target size, the image attribute and transaction needed
	/// to read it, the PNG path and the subscribers to notify. The same Job can be pushed on the
	/// queue more than once, and m_Done lets the generator skip the later copies.
	/// </summary>
	internal class Job
	{
		/// <summary>
		/// Multicast; AddRequest adds further handlers while the job is still pending, so one
		/// generated image notifies every caller that asked for the same size and image.
		/// </summary>
		public event ThumbnailReady Ready;
		public string m_ThumbnailJobName;
		public string m_ThumbnailFileName;
		public ITransaction m_Transaction;
		public IAttrImage m_ImgAttr;
		public int m_SizeX;
		public int m_SizeY;
		/// <summary>
		/// Passed back to handlers unchanged and also part of the file name, so a new timestamp for
		/// the same image yields a different PNG.
		/// </summary>
		public int m_TimeStamp;
		/// <summary>
		/// Set only after the Ready handlers returned without throwing; WorkingLoop checks it to
		/// skip duplicate queue entries of an already delivered job.
		/// </summary>
		public bool m_Done;
                
		public Job(
			string thumbnailJobName,
			string thumbnailFileName,
			ITransaction transaction,
			IAttrImage imgAttr,
			int sizeX,
			int sizeY,
			int timeStamp,
			ThumbnailReady ready)
		{
			m_ThumbnailJobName = thumbnailJobName;
			m_ThumbnailFileName = thumbnailFileName;
			m_ImgAttr = imgAttr;
			m_Transaction = transaction;
			m_TimeStamp = timeStamp;
			m_SizeX = sizeX;
			m_SizeY = sizeY;
			Ready += ready;
		}

		/// <summary>
		/// Handler exceptions are logged and swallowed, which leaves m_Done false, so a later
		/// duplicate entry of this job is generated again.
		/// </summary>
		public void Fire_Ready(XImaging.XImage image)
		{
			try
			{
				Ready(
					m_ImgAttr, 
					image, 
					m_TimeStamp);
				m_Done = true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex, "2.LOGSEV");
			}
		}

        /// <summary>
        /// Shared by all jobs, so every thumbnail is written as PNG, matching the *.png pattern
        /// that cleanup scans.
        /// </summary>
        private static XImaging.EncodeFormat m_Encoder = new XImaging.EncodePng();

		/// <summary>
		/// Called on the generator thread; when saving fails, handlers still get a call with a null
		/// image so callers are not left waiting.
		/// </summary>
		public void SaveThumbnail(XImaging.XImage image)
		{
			try
			{
				image.Save(m_ThumbnailFileName, m_Encoder);
				Fire_Ready(image);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Notification of thumbnail creation failed: " + m_ThumbnailFileName, "2.LOGSEV");
				Trace.WriteLine(ex, "2.LOGSEV");
				Fire_Ready(null);
			}
		}

		/// <summary>
		/// Runs on the caller's thread from AddRequest when the PNG already exists, so handlers can
		/// fire before AddRequest returns; a failed load reports null.
		/// </summary>
		public void LoadThumbnail()
		{
			try
			{
				XImaging.XImage image = new XImaging.XImage(m_ThumbnailFileName);
				Fire_Ready(image);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Notification of thumbnail creation failed: " + m_ThumbnailFileName, "2.LOGSEV");
				Trace.WriteLine(ex, "2.LOGSEV");
				Fire_Ready(null);
			}
		}

	}

	/// Methods for cache management and asynchronous access.
	///
	internal class ThumbnailGeneratorThread
	{
		public ThumbnailGeneratorThread(ThumbnailCache thumbnailCache)
		{
			m_ThumbnailCache = thumbnailCache;
		}

		public string ThumbnailDirectory
		{
			get { return m_ThumbnailCache.ThumbnailDirectory; }
		}

		/// <summary>
		/// Below-normal priority keeps generation from competing with the UI, and background status
		/// keeps the thread from holding the process open at exit.
		/// </summary>
		public void Start()
		{
			m_Thread = new Thread(new ThreadStart(ThreadFunction));
			m_Thread.Name = "ThumbnailGeneratorThread";
			m_Thread.IsBackground = true;
			m_Thread.Priority = ThreadPriority.BelowNormal;
			m_Thread.Start();
		}

		/// <summary>
		/// The flag is set before signalling so the woken thread sees it in WaitForJobs or
		/// WorkingLoop; the 1 ms join returns true only if the thread finishes within that
		/// millisecond.
		/// </summary>
		public void Shutdown()
		{
			m_Shutdown = true;

			m_AutoResetEvent.Set();

			if (!m_Thread.Join(1))
			{
				// If the thread was busy creating a thumbnail it possibly will take a
				// while. But if we wake it up it will see that it should finish
				// and will exit immediately after creating the thumbnail.
				m_AutoResetEvent.Set();
				m_Thread.Join();
			}
		}
			
		public void Wakeup()
		{
			m_AutoResetEvent.Set();
		}

		private void CreateThumbnail(Job job)
		{
			// A XImage object is thread safe. But its not implicitly locked
			// for one method call (e.g. GraphicsMagick). Especially not for
			// proprietary methods like CreateDIBitmap. So, locking is
			// done explicitly here.
            XImaging.XImage image = null;
			// The read lock is held only while fetching the image data; the scaling below works
			// outside it.
			using (new StockReadLock(job.m_Transaction))
			{
				image = job.m_ImgAttr.Data;
			}

			int imgWidth = image.Width;
			int imgHeight = image.Height;
			int thbWidth = job.m_SizeX;
			int thbHeight = job.m_SizeY;

			// Unit of horzRatio/vertRatio is pixels/cm
			double horzRatio = (double)(thbWidth * image.HorizontalResolution) / imgWidth;
			double vertRatio = (double)(thbHeight * image.VerticalResolution) / imgHeight;

			// Both ratios are candidate scale factors multiplied by resolution; the smaller one is
			// chosen so the result fits inside the requested box, then it is divided back by each
			// axis's resolution. Example: 2480x3508 at 300 dpi into 128x96 gives 15.48 and 8.21,
			// so both factors become 8.21/300 ≈ 0.0274, producing about 68x96.
			if (horzRatio < vertRatio)
			{
				vertRatio = horzRatio / image.VerticalResolution;
				horzRatio = horzRatio / image.HorizontalResolution;
			}
			else
			{
				horzRatio = vertRatio / image.HorizontalResolution;
				vertRatio = vertRatio / image.VerticalResolution;
			}

            XImaging.Zoom zoomFilter = new XImaging.Zoom(horzRatio, vertRatio, XImaging.Zoom.ZoomInterpolation.Average);
            XImaging.XImage thumb = zoomFilter.Process(image);
            image = null;

            // A throwaway bitmap only supplies the screen's DPI through its Graphics, which is
            // stamped on the thumbnail before saving.
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(100, 100))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    thumb.SetResolution((int) graphics.DpiX, (int) graphics.DpiY);
                }
            }

            job.SaveThumbnail(thumb);
            thumb = null;
		}

		/// <summary>
		/// Drains the queue until FetchJob returns null, then returns to ThreadFunction to wait
		/// again; a failure on one job is logged and the loop moves on to the next.
		/// </summary>
		private void WorkingLoop()
		{
			while (!m_Shutdown)
			{
				Job job = m_ThumbnailCache.FetchJob();
				if (m_Shutdown)
					return;
				if (job == null)
					return;

				if (!job.m_Done)
				{
                    try
                    {
                        CreateThumbnail(job);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("Thumbnail creation failed: " + job.m_ThumbnailFileName, "2.LOGSEV");
                        Trace.WriteLine(ex.StackTrace);
                        Trace.WriteLine(ex);
                    }
				}
			}
		}

		/// <summary>
		/// Checks HasJob before blocking so jobs pushed while the thread was busy are not missed,
		/// since an AutoResetEvent keeps only one pending signal; returns false only on shutdown.
		/// </summary>
		private bool WaitForJobs()
		{
			if (m_Shutdown)
				return false;
			if (m_ThumbnailCache.HasJob())
				return true;
			m_AutoResetEvent.WaitOne();
			if (m_Shutdown)
				return false;
			return true;
		}

		/// <summary>
		/// Keeps the thread alive across unexpected exceptions from WorkingLoop and exits only when
		/// WaitForJobs reports shutdown.
		/// </summary>
		private void ThreadFunction()
		{
			while (WaitForJobs())
			{
                try
                {
					WorkingLoop();
                }
				catch (Exception ex)
				{
					Trace.WriteLine("Thumbnail generator failed: " + ex.ToString(), "2.LOGSEV");
				}
			}
		}

		ThumbnailCache m_ThumbnailCache;
		Thread m_Thread;
		bool m_Shutdown;
		/// <summary>
		/// Signalled by Wakeup and Shutdown; auto-reset, so each Set releases at most one wait.
		/// </summary>
		AutoResetEvent m_AutoResetEvent = new AutoResetEvent(false);
	}


	/// <summary>
	/// Runs once per Start over a snapshot of live image UIDs and then ends; IsAlive tells
	/// ThumbnailCache when another run may begin.
	/// </summary>
	internal class ThumbnailCleanupThread
	{
		private string m_ThumbnailDirectory;
		private Dictionary<long, bool> m_AllPagesAlive;
		private Thread m_Thread;

		public ThumbnailCleanupThread(
			string thumbnailDirectory,
			Dictionary<long, bool> allPagesAlive)
		{
			m_ThumbnailDirectory = thumbnailDirectory;
			m_AllPagesAlive = allPagesAlive;
		}

		public bool IsAlive
		{
			get 
			{
				// Reports true before Start, so a constructed but not yet started cleaner still
				// counts as running.
				if (m_Thread == null)
					return true;
				return m_Thread.IsAlive;
			}
		}

		public void Start()
		{
			m_Thread = new Thread(new ThreadStart(ThreadFunction));
			m_Thread.Name = "ThumbnailCleanupThread";
			m_Thread.IsBackground = true;
			m_Thread.Start();
		}

		/// <summary>
		/// Example: a name ending in \080x060\00000000013267b7-0000032f.png yields 0x13267b7. Any
		/// name that does not parse returns 0, and Cleanup then looks up 0 like any other UID.
		/// </summary>
		private long GetUID(string fileName)
		{
			// fileName looks like this:
			//  ...\00000000013267b7-0000032f.png
			// Only extract the hex value before the last '-'.
			try
			{
				int i = fileName.LastIndexOf('\\') + 1;
				int j = fileName.LastIndexOf('-');
				string s = fileName.Substring(i, j - i);
				return long.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier);
			}
			catch (Exception)
			{
				return 0;
			}
		}

		/// <summary>
		/// Deletes every PNG in one size directory whose UID is not in the live set; an exception
		/// here ends only this directory, not the others.
		/// </summary>
		private void Cleanup(string path)
		{
			try
			{
				string[] pngFiles = Directory.GetFiles(path, "*.png");
				foreach (string pngFile in pngFiles)
				{
					long uid = GetUID(pngFile);
					if (!m_AllPagesAlive.ContainsKey(uid))
					{
						ThumbnailCache.DeleteFile(pngFile);
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Thumbnail cleanup failed: " + ex.ToString(), "2.LOGSEV");
			}
		}

		private void ThreadFunction()
		{
			try
			{
				// Only first-level subdirectories, one per thumbnail size, are scanned; PNG files
				// directly in the root are left alone.
				string[] directories = Directory.GetDirectories(m_ThumbnailDirectory);
				foreach (string directory in directories)
				{
					Cleanup(directory);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Thumbnail cleanup failed: " + ex.ToString(), "2.LOGSEV");
			}
		}
	}

	/// Methods for cache management and asynchronous access.
	///
	internal class ThumbnailCache
	{
		private static ThumbnailCache m_Singleton;
		/// <summary>
		/// Created lazily under a type-wide lock, so concurrent first callers share one instance.
		/// </summary>
		public static ThumbnailCache Singelton
		{
			get 
			{
				lock (typeof(ThumbnailCache))
				{
					if (m_Singleton == null)
					{
						m_Singleton = new ThumbnailCache();
					}
					return m_Singleton;
				}
			}
		}

		private string m_ThumbnailDirectory;
		/// <summary>
		/// Most recently used job directory, with the one used before it below;
		/// DeleteOldJobDirectories keeps only these two.
		/// </summary>
		private string m_JobDirectory1;
		private string m_JobDirectory2;
		private ThumbnailGeneratorThread m_ThumbnailGeneratorThread;
		private ThumbnailCleanupThread m_ThumbnailCleanupThread;
		/// <summary>
		/// Starts one interval in the past so the first Cleanup call runs even when
		/// Page.RemoveCount is still 0.
		/// </summary>
		private int m_StartOfCleanupInterval = -c_LengthOfCleanupInterval;
		private const int c_LengthOfCleanupInterval = 100;

		/// <summary>
		/// Maps job name to the queued Job so a repeated request joins it instead of generating
		/// again; entries leave the map when the generator pops the job.
		/// </summary>
		private Dictionary<string, Job> m_PendingJobs = new Dictionary<string, Job>();
		/// <summary>
		/// A stack, not a queue: the most recently requested or re-requested thumbnail is generated
		/// first.
		/// </summary>
		private Stack<Job> m_JobQueue = new Stack<Job>();

		// There is only one instance of this class. It is not allowed to create
		// other instances.
		private ThumbnailCache()
		{
			SetThumbnailDirectory();
			// Stops the generator thread when the WinForms application exits.
			System.Windows.Forms.Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
		}

		private void Application_ApplicationExit(object sender, EventArgs args)
		{
			if (m_ThumbnailGeneratorThread != null)
			{
				m_ThumbnailGeneratorThread.Shutdown();
			}
		}

		public string ThumbnailDirectory
		{
			get	{ return m_ThumbnailDirectory; }
		}

		/// <summary>
		/// Reads the custom path from the local-machine registry and expands environment variables;
		/// any failure, including a missing key, yields null and selects the default.
		/// </summary>
		private static string GetUserDirectory()
		{
			try
			{
				IConfigNode appSettings = 
					new RegistryConfigNode(
					RegistryRoot.LocalMachine,
					"Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM");

				string pageThumbnailsPath = 
					appSettings.GetSubNode("CustomSettings").GetString("PageThumbnailsPath");

				// Convert environment variables to real directory names.
                pageThumbnailsPath = System.Environment.ExpandEnvironmentVariables(pageThumbnailsPath);
				return pageThumbnailsPath;
			}
			catch (Exception)
			{
				return null;
			}
		}

		private static string GetDefaultDirectory()
		{
			try
			{
				return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), @"AlraVia\Enterprise Scan\PageThumbnailsV1");
			}
			catch (Exception)
			{
				Trace.WriteLine("Failed to determine default thumbnail directory", "2.LOGSEV");
				return null;
			}
		}

		/// <summary>
		/// Tries the configured directory, then the per-user local application data default; each
		/// must pass the write probe. If both fail, the directory stays unusable and only a log
		/// entry and beeps signal it.
		/// </summary>
		private void SetThumbnailDirectory()
		{
			m_ThumbnailDirectory = GetUserDirectory();
			if (!String.IsNullOrEmpty(m_ThumbnailDirectory))
			{
				if (EnsureExitenceOfDirectory(m_ThumbnailDirectory))
				{
					return;
				}
				Trace.WriteLine("Error: failed to use custom thumbnails path! Falling back to default. *BEEP*", "3.LOGSEV");
				Console.Beep(500, 2000);

			}
			m_ThumbnailDirectory = GetDefaultDirectory();
			if (!String.IsNullOrEmpty(m_ThumbnailDirectory))
			{
				if (EnsureExitenceOfDirectory(m_ThumbnailDirectory))
				{
					return;
				}
			}
			Trace.WriteLine("Failed to initialize thumbnail directory! *BEEP*", "2.LOGSEV");
			Console.Beep(500, 2000);
			Console.Beep(600, 2000);
		}

		/// <summary>
		/// Clears the reference once the cleaner has finished, so the next call sees no cleaner at
		/// all.
		/// </summary>
		public bool IsCleaning()
		{
			lock (this)
			{
				if (m_ThumbnailCleanupThread == null)
					return false;

				if (m_ThumbnailCleanupThread.IsAlive)
					return true;

				m_ThumbnailCleanupThread = null;
				return false;
			}
		}

		/// <summary>
		/// Throttled by page removals: runs only when no cleaner is active and at least 100
		/// removals happened since the last run. Example: after a run at RemoveCount 250, calls are
		/// ignored until RemoveCount reaches 350.
		/// </summary>
		public void Cleanup(IDocument[] allDocumentsAlive)
		{
			lock (this)
			{
				if (IsCleaning())
					return;

				if (m_StartOfCleanupInterval + c_LengthOfCleanupInterval > Page.RemoveCount)
					return;

				m_StartOfCleanupInterval = Page.RemoveCount;

				// Every image UID still referenced by a page of a live document; the cleaner
				// deletes PNGs for any other UID.
				Dictionary<long, bool> allImgUids = new Dictionary<long, bool>();
				foreach (IDocument document in allDocumentsAlive)
				{
					foreach (IPage page in document.Pages)
					{
						IAttrImage imgAttr = page.Image;
						allImgUids[imgAttr.UniqueIdentifier] = true;
					}
				}

				m_ThumbnailCleanupThread = new ThumbnailCleanupThread(ThumbnailDirectory, allImgUids);
				m_ThumbnailCleanupThread.Start();
			}
		}

		public void AddRequest(
			ITransaction transaction,
			IAttrImage imgAttr,
			int timeStamp,
			int sizeX,
			int sizeY,
			ThumbnailReady ready)
		{
			// The bounds keep each size within the three hex digits of the directory name format;
			// 0x7ff is 2047.
			if (sizeX < 8 || sizeX > 0x7ff || sizeY < 8 || sizeY > 0x7ff)
			{
				throw new ArgumentException("Thumbnail size must be between 8 and 0x7ff (sizeX = " + sizeX.ToString() + "; sizeY = " + sizeY.ToString() + ")");
			}

			// Example: UID 0x13267b7 at 128x96 gives the job name 080x060\00000000013267b7.
			string thumbnailJobName = GetThumbnailJobName(imgAttr.UniqueIdentifier, sizeX, sizeY);
			// Creating a new size directory may delete the directories of other sizes, see
			// EnsureExitenceOfJobDirectory.
			EnsureExitenceOfJobDirectory(thumbnailJobName);

			lock (this)
			{
				// Pushing the pending job again puts it on top of the stack; the older copy stays
				// below and is skipped through m_Done once the first copy has been delivered.
				if (m_PendingJobs.ContainsKey(thumbnailJobName))
				{
					// Already requested: bring it to the top of the queue.
					Job pendingJob = m_PendingJobs[thumbnailJobName];
					pendingJob.Ready += ready;
					PrependJob(pendingJob);
					return;
				}
			}

			string thumbnailFileName = GetThumbnailFileName(thumbnailJobName, timeStamp);
			Job job = new Job(thumbnailJobName, thumbnailFileName, transaction, imgAttr, sizeX, sizeY, timeStamp, ready);
			// A PNG for this image, size and timestamp already exists, so it is loaded here and
			// never queued.
			if (File.Exists(thumbnailFileName))
			{
				job.LoadThumbnail();
				return;
			}
			SubmitJob(job);
		}


		private string GetThumbnailJobName(
			long UID, int sizeX, int sizeY)
		{
			// Sizes form the directory and the UID the file stem, zero-padded so GetUID can parse
			// the UID back.
			return String.Format(@"{1:x3}x{2:x3}\{0:x16}", UID, sizeX, sizeY);
		}

		private string GetThumbnailBaseName(
			string thumbnailJobName, int timeStamp)
		{
			// Example: timestamp 0x32f appends -0000032f.png to the job name.
			return String.Format(@"{0}-{1:x8}.png", thumbnailJobName, timeStamp);
		}

		private string GetThumbnailFileName(
			string thumbnailJobName, int timeStamp)
		{
			string thumbnailBaseName = GetThumbnailBaseName(thumbnailJobName, timeStamp);
			return Path.Combine(m_ThumbnailDirectory, thumbnailBaseName);
		}

		private string GetThumbnailFileName(
			long UID, int sizeX, int sizeY, int timeStamp)
		{
			string thumbnailJobName = GetThumbnailJobName(UID, sizeX, sizeY);
			return GetThumbnailFileName(thumbnailJobName, timeStamp);
		}

		private string GetJobDirectory(string thumbnailJobName)
		{
			// Keeps only the size part of the job name, for example 080x060.
			string jobDirectory = Path.GetDirectoryName(thumbnailJobName);
			return Path.Combine(m_ThumbnailDirectory, jobDirectory);
		}

		private void PrependJob(Job job)
		{
			lock (this)
			{
				m_JobQueue.Push(job);
			}
		}


		/// <summary>
		/// The generator thread is created on the first submitted job; afterwards it is only woken.
		/// </summary>
		private void SubmitJob(Job job)
		{
			lock (this)
			{
				m_JobQueue.Push(job);
				m_PendingJobs.Add(job.m_ThumbnailJobName, job);
				if (m_ThumbnailGeneratorThread == null)
				{
					m_ThumbnailGeneratorThread = new ThumbnailGeneratorThread(this);
					m_ThumbnailGeneratorThread.Start();
				}
				else
				{
					m_ThumbnailGeneratorThread.Wakeup();
				}
			}
		}

		private bool IsOld(string path)
		{
			if (path == m_JobDirectory1)
				return false;
			if (path == m_JobDirectory2)
				return false;
			return true;
		}

		private void DeleteOldJobDirectories()
		{
			string[] directories = Directory.GetDirectories(ThumbnailDirectory);
			foreach (string path in directories)
			{
				if (IsOld(path))
				{
					DeleteDirectory(path);
				}
			}
		}

		/// <summary>
		/// Other size directories are removed only when this job directory is newly created, so at
		/// most the current and previous sizes keep their thumbnails on disk; reusing an existing
		/// directory deletes nothing.
		/// </summary>
		private bool EnsureExitenceOfJobDirectory(string thumbnailJobName)
		{
			string directory = GetJobDirectory(thumbnailJobName);
			bool created;
			if (!EnsureExitenceOfDirectory(directory, out created))
				return false;
			// Repeated requests for the same size leave the two-entry history unchanged.
			if (m_JobDirectory1 == directory)
				return true;
			m_JobDirectory2 = m_JobDirectory1;
			m_JobDirectory1 = directory;
			if (created)
			{
				DeleteOldJobDirectories();
			}
			return true;
		}

		internal static bool DeleteFile(string fileName)
		{
			try
			{
				File.Delete(fileName);
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex, "2.LOGSEV");
				return false;
			}
		}

		/// <summary>
		/// Refuses relative paths and paths with no final name, such as a drive root; recurses
		/// depth-first and stops at the first item that cannot be deleted.
		/// </summary>
		internal static bool DeleteDirectory(string path)
		{
			if (!Path.IsPathRooted(path))
				return false;
			string name = Path.GetFileName(path);
			if (String.IsNullOrEmpty(name))
				return false;

			// First delete all directories
			string[] directories = Directory.GetDirectories(path);
			foreach (string dir in directories)
			{
				if (!DeleteDirectory(dir))
					return false;
			}

			// Then delete all files
			string[] files = Directory.GetFiles(path);
			foreach (string file in files)
			{
				if (!DeleteFile(file))
					return false;
			}

			// Then delete the parent directory
			try
			{
				Directory.Delete(path);
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex, "2.LOGSEV");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Besides creating the directory, writes and deletes a one-byte probe file to prove write
		/// access; created reports whether the directory was absent before. A leftover probe file
		/// is only logged and still counts as success.
		/// </summary>
		internal static bool EnsureExitenceOfDirectory(string path, out bool created)
		{
			created = false;

			if (String.IsNullOrEmpty(path))
				return false;

			try
			{
				bool exists = Directory.Exists(path);
				
				DirectoryInfo di =  Directory.CreateDirectory(path);

				string tmpFileName = Path.Combine(path, "_#ESC_DirectoryAccess#_");		
				if (File.Exists(tmpFileName))
				{
					Trace.WriteLine("DirectoryAccess dummy already exists", "2.LOGSEV");
				}
				else
				{
					using (FileStream dummy = new FileStream(tmpFileName, FileMode.CreateNew, FileAccess.Write))
					{
					    dummy.WriteByte(0xff);
					}

					if (File.Exists(tmpFileName))
					{
						File.Delete(tmpFileName);
					}
				}

				created = !exists;
				return true;
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Failed to access directory for writing: " + path, "2.LOGSEV");
                Trace.WriteLine(ex.Message, "4.LOGSEV");
				path = string.Empty;
			}
			return false;
		}

		internal static bool EnsureExitenceOfDirectory(string path)
		{
			bool created = false;
			return EnsureExitenceOfDirectory(path, out created);
		}

		internal bool HasJob()
		{
			lock (this)
			{
				return m_JobQueue.Count > 0;
			}
		}

		/// <summary>
		/// Popping removes the job from the pending map, so a request arriving after this point
		/// creates a new Job instead of joining this one.
		/// </summary>
		internal Job FetchJob()
		{
			lock (this)
			{
				if (m_JobQueue.Count > 0)
				{
					Job job = m_JobQueue.Pop();
					m_PendingJobs.Remove(job.m_ThumbnailJobName);
					return job;
				}
				return null;
			}
		}
	}
}
