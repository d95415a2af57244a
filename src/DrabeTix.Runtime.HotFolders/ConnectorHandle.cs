/*
 * Runs one configured connector instance on its schedule. It pulls documents from the connector,
 * passes each one through a consumer's transfer protocol, and removes the source document once the
 * transfer is done. Run state persists as small files named by the instance GUID in the engine's
 * configuration folder: lock, last run, result, deleted marker, run-now, pending and in-flight
 * transfer. These files survive restarts and let a crashed transfer be reconciled later. The
 * engine calls RunIfNecessary on each tick, and public accessors expose results and
 * monitored-consumer operations. Those accessors log failures and rethrow them as
 * HotFolderException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters;
using System.Globalization;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.HotFolders.Common.Configuration;
using DrabeTix.Runtime.HotFolders.Configuration;
using DrabeTix.Runtime.HotFolders.Library;
using DrabeTix.Runtime.HotFolders.Properties;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// Pairs one connector, which is the source of documents, with one consumer, which is the
    /// target. All persistent state lives in per-instance files, so a new handle for the same
    /// InstanceGuid picks up where an earlier process stopped.
    /// </summary>
    internal class ConnectorHandle
    {
        private readonly IConnector connector;
        private readonly IConsumer consumer;
        /// <summary>
        /// Each file name is fixed in the constructor as ConfigurationFolder plus InstanceGuid plus
        /// an extension. The handle never builds these paths anywhere else.
        /// </summary>
        private readonly string deletedFileName;
        private readonly string lastResultFile;
        private readonly string lastRunFileName;
        /// <summary>
        /// Guards reading and writing the .result file, so a reader never sees a half-written
        /// serialization from writeResult.
        /// </summary>
        private readonly object lastResultSync = new object();
        /// <summary>
        /// Guards interimResult, which the run loop replaces while accessor callers read it from
        /// other threads.
        /// </summary>
        private readonly object interimResultSync = new object();
        private readonly string runningFileName;
        private readonly string runnowFileName;
        private readonly string pendingFileName;
        private readonly string transferFileName;
        /// <summary>
        /// In-memory cache of the last persisted result. getLastResult loads it from disk only
        /// while it is still null.
        /// </summary>
        private RunningResult lastResult;
        /// <summary>
        /// Snapshot of the run in progress. It is null between runs, so GetInterimResult returns
        /// null when nothing is running.
        /// </summary>
        private RunningResult interimResult;
        /// <summary>
        /// Set once by Stop and never cleared. Once set, every later run check and the per-document
        /// loop stop early.
        /// </summary>
        private bool isStopRequested;

        /// <summary>
        /// Serializes every state-file touch made through this handle's
        /// IsInState/SetState/ClearState helpers. It does not coordinate with other handles or
        /// processes.
        /// </summary>
        private object lockFileSync = new object();
        private object isStopRequestedSync = new object();

        /// <summary>
        /// Fails fast with ArgumentException when the connector has no current configuration or no
        /// schedule. Later code dereferences Schedule without any check.
        /// </summary>
        public ConnectorHandle(IConnector connector, IConsumer consumer)
        {
            this.connector = connector;
            this.consumer = consumer;

            if (connector.GetCurrentConfiguration() == null || connector.GetCurrentConfiguration().Schedule == null)
            {
                throw new ArgumentException(Properties.Resources.NoScheduleFound, "connector");
            }

            runningFileName = Path.Combine(Engine.Instance.ConfigurationFolder,
                                           connector.GetCurrentConfiguration().InstanceGuid + ".lck");
            lastRunFileName = Path.Combine(Engine.Instance.ConfigurationFolder,
                                           connector.GetCurrentConfiguration().InstanceGuid + ".lastrun");
            lastResultFile = Path.Combine(Engine.Instance.ConfigurationFolder,
                                          connector.GetCurrentConfiguration().InstanceGuid + ".result");
            deletedFileName = Path.Combine(Engine.Instance.ConfigurationFolder,
                                           connector.GetCurrentConfiguration().InstanceGuid + ".deleted");
            runnowFileName = Path.Combine(Engine.Instance.ConfigurationFolder,
                                          connector.GetCurrentConfiguration().InstanceGuid + ".runnow");
            pendingFileName = Path.Combine(Engine.Instance.ConfigurationFolder,
                                           connector.GetCurrentConfiguration().InstanceGuid + ".pending");
            transferFileName = Path.Combine(Engine.Instance.ConfigurationFolder,
                                            connector.GetCurrentConfiguration().InstanceGuid + ".transfer");

            // Uses a short 5-minute staleness window at construction. A lock file left by a
            // crashed process is dropped quickly, instead of blocking runs for the 30 minutes that
            // runIfNecessary allows.
            checkRunningFile(TimeSpan.FromMinutes(5));
        }

        /// <summary>
        /// Entry point for the scheduler. Failures are logged and the original exception is
        /// rethrown unchanged, unlike the other public wrappers, which convert it to
        /// HotFolderException.
        /// </summary>
        internal void RunIfNecessary()
        {
            try
            {
                runIfNecessary();
            }
            catch (Exception ex)
            {
                tracer.WriteError("RunIfNecessary by ConnectorHandle failed: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Every public wrapper below follows the same pattern: call the private worker, log, and
        /// rethrow as HotFolderException carrying only the message, so the original stack is kept
        /// only in the trace.
        /// </summary>
        public void WriteResult(RunningResult result)
        {
            try
            {
                writeResult(result);
            }
            catch (Exception ex)
            {
                tracer.WriteError(ex.Message, ex);
                throw new HotFolderException(ex.Message);
            }
        }

        public RunningResult GetLastResult()
        {
            try
            {
                return getLastResult();
            }
            catch (Exception ex)
            {
                tracer.WriteError(ex.Message, ex);
                throw new HotFolderException(ex.Message);
            }
        }

        public RunningResult GetInterimResult()
        {
            try
            {
                return getInterimResult();
            }
            catch (Exception ex)
            {
                tracer.WriteError(ex.Message, ex);
                throw new HotFolderException(ex.Message);
            }
        }

        /// <summary>
        /// Error count, pending count, error documents, restart and delete exist only for consumers
        /// that implement IMonitoredConsumer. Any other consumer raises an exception here, which
        /// the catch turns into a HotFolderException.
        /// </summary>
        public int GetErrorCount()
        {
            try
            {
                if (!IsMonitoredConsumer(consumer))
                {
                    throw new Exception(string.Format("Unable to get error count from '{0}', since it is not a monitored consumer.",
                        consumer.GetType().Name));
                }

                return ((IMonitoredConsumer)consumer).GetErrorCount();
            }
            catch (Exception ex)
            {
                tracer.WriteError(ex.Message, ex);
                throw new HotFolderException(ex.Message);
            }
        }

        public int GetPendingDocuemtns()
        {
            try
            {
                if (!IsMonitoredConsumer(consumer))
                {
                    throw new Exception(string.Format("Unable to get pending documents count from '{0}', since it is not a monitored consumer.",
                        consumer.GetType().Name));
                }

                return ((IMonitoredConsumer)consumer).GetPendingDocumentsCount();
            }
            catch (Exception ex)
            {
                tracer.WriteError(ex.Message, ex);
                throw new HotFolderException(ex.Message);
            }
        }


        public void DeleteInstance()
        {
            try
            {
                deleteInstance();
            }
            catch (Exception ex)
            {
                tracer.WriteError(ex.Message, ex);
                throw new HotFolderException(ex.Message);
            }
        }

        public DateTime GetLastRunTime()
        {
            try
            {
                return getLastRun();
            }
            catch (Exception ex)
            {
                tracer.WriteError(ex.Message, ex);
                throw new HotFolderException(ex.Message);
            }
        }

        /// <summary>
        /// No-op unless the connector asks for finished information and the consumer is monitored.
        /// For non-monitored consumers, the connector is told per document in RemoveAndFinish
        /// instead.
        /// </summary>
        public void WriteDspResultsToConnector()
        {
            try
            {
                if (connector.NeedFinishedInformations && CanMonitorConsumer)
                {
                    ((IMonitoredConsumer)consumer).WriteResultsToConnector(connector);
                }
            }
            catch (Exception ex)
            {
                tracer.WriteError(ex.Message, ex);
                throw new HotFolderException(ex.Message);
            }
        }

        public ErrorDocument[] GetErrorDocuments()
        {
            try
            {
                if (!IsMonitoredConsumer(consumer))
                {
                    throw new Exception(string.Format("Unable to get error documents from '{0}', since it is not a monitored consumer.",
                        consumer.GetType().Name));
                }

                return ((IMonitoredConsumer)consumer).GetErrorDocuments();
            }
            catch (Exception ex)
            {
                tracer.WriteError(ex.Message, ex);
                throw new HotFolderException(ex.Message);
            }
        }

        public void Restart(string name)
        {
            try
            {
                if (!IsMonitoredConsumer(consumer))
                {
                    throw new Exception(
                        string.Format("Unable to restart document '{0}' by consumer '{1}', since it is not a monitored consumer.",
                        name, consumer.GetType().Name));
                }

                ((IMonitoredConsumer)consumer).RestartErrorDocument(name);
            }
            catch (Exception ex)
            {
                tracer.WriteError(ex.Message, ex);
                throw new HotFolderException(ex.Message);
            }
        }

        public void Delete(string docuemntName)
        {
            try
            {
                if (!IsMonitoredConsumer(consumer))
                {
                    throw new Exception(string.Format("Unable to delete document '{0}' by consumer '{1}', since it is not a monitored consumer.",
                        docuemntName, consumer.GetType().Name));
                }

                ((IMonitoredConsumer)consumer).DeleteErrorDocument(docuemntName);
            }
            catch (Exception ex)
            {
                tracer.WriteError(ex.Message, ex);
                throw new HotFolderException(ex.Message);
            }
        }

        /// <summary>
        /// Does nothing for consumers that are not monitored. It does not throw for them, unlike
        /// the other monitored-only operations.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                if (IsMonitoredConsumer(consumer))
                {
                    ((IMonitoredConsumer)consumer).CleanUp();
                }

            }
            catch (Exception ex)
            {
                tracer.WriteError(ex.Message, ex);
                throw new HotFolderException(ex.Message);
            }
        }

        /// <summary>
        /// Clears the running lock when its stamp is older than timeSpan. The stamp is rewritten
        /// before every document, so a lock only goes stale when no document has started for that
        /// long. For example, with a stamp of 10:00 and a window of 30 minutes, the lock is cleared
        /// at any check after 10:30. Parse failures and I/O errors are logged as warnings and leave
        /// the lock in place.
        /// </summary>
        private void checkRunningFile(TimeSpan timeSpan)
        {
            try
            {
                // check if an error has occurred in order to avoid a dead connector state
                if (!IsInState_Running())
                {
                    return;
                }
                string value = GetState_RunningStamp();
                if (DateTime.Parse(value, CultureInfo.InvariantCulture).Add(timeSpan) < DateTime.Now)
                {
                    ClearState_Running();
                }
            }
            catch (Exception ex)
            {
                tracer.WriteWarning("Function checkRunningFile failed", ex);
            }
        }
        /// <summary>
        /// Check-and-set of the running lock happens inside lock(this), so two concurrent ticks
        /// cannot both start a run. The long work then runs outside the monitor, and any other
        /// caller sees the lock file and returns. The finally block deletes the lock on every exit
        /// from the try, including the weekday early returns.
        /// </summary>
        public void runIfNecessary()
        {
            lock (this)
            {
                // Uses the long window here, because a live run refreshes the stamp before each
                // document.
                checkRunningFile(TimeSpan.FromMinutes(30));
                // The pending marker is cleared on every tick, whether or not a run actually
                // starts.
                ClearState_RunPending();

                if (IsStopRequested)
                {
                    return;
                }

                if (!connector.GetCurrentConfiguration().Enabled)
                {
                    return;
                }

                if ((IsInState_Running()))
                {
                    return;
                }

                if (Deleted)
                {
                    return;
                }

                // Writes the lock file with the current time as its stamp. From here on, State
                // reports Running and checkRunningFile measures staleness from this stamp.
                SetState_Running();
            }

            try
            {
                // A leftover .transfer file means an earlier run stopped between
                // InitDocumentTransfer and the clean-up of that document. It must be reconciled
                // before new documents are read, or the same source document could be transferred
                // twice.
                if (IsInState_TransferWorking())
                {
                    CleanUpTransferWorking();
                }
                // A run-now request bypasses the weekday and interval checks. The marker is
                // removed before the run, so the request is consumed even if the run fails.
                if (IsInState_RunNowRequested())
                {
                    ClearState_RunNowRequested();
                    run();
                }
                else
                {
                    // DateTime.MinValue when the instance has never run or the file is unreadable.
                    // That makes the interval mode due at once and the at-time mode due once
                    // today's time has passed.
                    DateTime lastRun = getLastRun();

                    ConnectorSchedule connectorSchedule = connector.GetCurrentConfiguration().Schedule;
                    // A weekday switched off in the schedule skips the whole tick. The lock is
                    // still released by the finally block.
                    if (DateTime.Today.DayOfWeek == DayOfWeek.Monday && !connectorSchedule.Monday)
                    {
                        return;
                    }
                    if (DateTime.Today.DayOfWeek == DayOfWeek.Tuesday && !connectorSchedule.Tuesday)
                    {
                        return;
                    }
                    if (DateTime.Today.DayOfWeek == DayOfWeek.Wednesday && !connectorSchedule.Wednesday)
                    {
                        return;
                    }
                    if (DateTime.Today.DayOfWeek == DayOfWeek.Thursday && !connectorSchedule.Thursday)
                    {
                        return;
                    }
                    if (DateTime.Today.DayOfWeek == DayOfWeek.Friday && !connectorSchedule.Friday)
                    {
                        return;
                    }
                    if (DateTime.Today.DayOfWeek == DayOfWeek.Saturday && !connectorSchedule.Saturday)
                    {
                        return;
                    }
                    if (DateTime.Today.DayOfWeek == DayOfWeek.Sunday && !connectorSchedule.Sunday)
                    {
                        return;
                    }

                    if ((int)connectorSchedule.Mode == (int)Configuration.ConnectorSchedule.ModeType.OnAllXHours)
                    {
                        // Starts at MaxValue for the case where neither AllMinutes nor AllHours is
                        // positive. AllMinutes takes priority over AllHours.
                        TimeSpan timeSpan = TimeSpan.MaxValue;
                        if (connectorSchedule.AllMinutes > 0)
                        {
                            // A non-zero ScheduleInterval setting is read as seconds and replaces
                            // AllMinutes. It only applies when AllMinutes is positive; AllHours is
                            // never overridden.
                            if (Settings.Default.ScheduleInterval == 0)
                            {
                                timeSpan = new TimeSpan(0, connectorSchedule.AllMinutes, 0);
                            }
                            else
                            {
                                timeSpan = new TimeSpan(0, 0, Settings.Default.ScheduleInterval);
                            }
                        }
                        else if (connectorSchedule.AllHours > 0)
                        {
                            timeSpan = new TimeSpan(connectorSchedule.AllHours, 0, 0);
                        }
                        // Aligns each run to the latest interval boundary measured from lastRun.
                        // For example, with lastRun 08:00, a one-hour interval and now 10:30:
                        // count is 9000 s / 3600 s = 2 (integer division), so startTime is 10:00.
                        // That boundary, not the actual time, is written as the new last run,
                        // which keeps the schedule grid fixed.
                        while (lastRun + timeSpan < DateTime.Now)
                        {
                            // Ticks division truncates toward zero, so startTime is never later
                            // than now.
                            long count = (DateTime.Now - lastRun).Ticks / timeSpan.Ticks;
                            // With lastRun equal to MinValue, count becomes very large and
                            // startTime lands on the latest boundary counted from
                            // DateTime.MinValue.
                            DateTime startTime = lastRun + new TimeSpan(count * timeSpan.Ticks);
                            var result = run(startTime);

                            // this is needed, if start time + xHours is less then Datetime.Now
                            // either there are performance issues, or there are images available
                            //      in this case, there is no need to wait for xHours 
                            //      simply resume importing documents from now
                            if (startTime + timeSpan < DateTime.Now && result.ImagesOK > 0 && result.ImagesFailed <= 0)
                            {
                                continue;
                            }
                            // Otherwise leaves after a single run, because lastRun is the local
                            // value read before the loop and would keep the condition true.
                            break;
                        }
                    }
                    else if ((int)connectorSchedule.Mode == (int)Configuration.ConnectorSchedule.ModeType.OnAtTime)
                    {
                        // Builds today's trigger time and runs at most once per day. It runs only
                        // when the last run was before the trigger and now is after it. For
                        // example, with the trigger at 02:00, a last run of yesterday 02:00:05 and
                        // now 02:01, it runs. Afterwards the stored last run is later than 02:00,
                        // so later ticks today skip.
                        DateTime now = DateTime.Now;
                        DateTime scheduleTime = new DateTime(now.Year, now.Month, now.Day, connectorSchedule.Hour, connectorSchedule.Minute, connectorSchedule.Second);
                        if (lastRun < scheduleTime && now > scheduleTime)
                        {
                            run();
                        }
                    }

                    // beyond here we have a mode we do not know;
                    // be aware that we could hide hazardous as well
                }
            }
            catch (Exception ex)
            {
                // Swallowed after logging, so RunIfNecessary's own catch only sees failures from
                // the locked section before this try.
                tracer.WriteError("ConnectorHandle.runIfNecessary failed", ex);
            }
            finally
            {
                ClearState_Running();
            }
        }

        private RunningResult run()
        {
            return run(DateTime.Now);
        }

        /// <summary>
        /// Performs one full pass over the connector's current documents. startTime is only what
        /// gets written to the last-run file at the end; processing itself is not time-bounded.
        /// </summary>
        private RunningResult run(DateTime startTime)
        {
            string sStartTime = ConvertToInvariantCulture(startTime);

            RunningResult result = new RunningResult();

            try
            {
                // A configuration that fails the engine check produces a result with InitError
                // that is still persisted. The last-run file is not updated, so the scheduler
                // retries on the next tick.
                if (!checkConfiguration(result))
                {
                    writeResult(result);
                    return result;
                }
            }
            catch (Exception ex)
            {
                // If the check or the result write itself throws, the result is returned without
                // being persisted.
                tracer.WriteError(ex.Message, ex);
                return result;
            }

            try
            {
                DateTime tStart = DateTime.Now;

                // InitTransfer and TerminateTransfer bracket the whole pass. The finally block
                // below calls TerminateTransfer even when initialisation or the document listing
                // fails.
                consumer.InitTransfer();
                string connectorName = string.Format("(\"{0}\"|{1})", connector.GetCurrentConfiguration().InstanceName,
            connector.GetCurrentConfiguration().InstanceGuid.ToString());

                tracer.WriteFiner("Run " + connectorName);

                // Copied into a List so the empty-name entry can be removed. List.Remove drops
                // only the first such entry.
                List<string> documents = new List<string>(connector.GetCurrentDocuments());
                tracer.WriteFiner("Found " + documents.Count + " documents. " + connectorName);

                // to avoid exceptions if the collection becomes enabled after hot folders has been stopped
                if (documents.Contains(string.Empty))
                {
                    documents.Remove(string.Empty);
                }

                // Images counts every listed document up front. ImagesOK plus ImagesFailed can end
                // up lower when the loop stops early or when documents vanish.
                result.Images = documents.Count;

                // so the hsi server can show preliminary values during the run
                setInterimResult(result);

                TimeSpan tsForScanDocs = DateTime.Now - tStart;
                tracer.WriteFine("IMPORT; Scan for documents: " + connectorName + ": " + tsForScanDocs.TotalMilliseconds + " msec");

                if (documents.Count > 0)
                {
                    tracer.WriteFine("Start transfer of " + documents.Count + " documents. " + connectorName);
                }

                foreach (string document in documents)
                {
                    // Refreshing the stamp before each document keeps checkRunningFile from
                    // treating a long but active run as stale.
                    RefreshState_Running();

                    // Disabling the connector or calling Stop ends the pass between documents. The
                    // document currently being transferred is never interrupted.
                    if (!connector.GetCurrentConfiguration().Enabled || IsStopRequested)
                    {
                        break;
                    }

                    tracer.WriteFiner("Start transfer for document " + document + ". " + connectorName);

                    try
                    {
                        DateTime tBeforeGetDocument = DateTime.Now;
                        // A null document is only logged and counts as neither OK nor failed. It
                        // stays out of Documents.
                        object obj = connector.GetDocument(document);
                        var tspanGetDocument = DateTime.Now - tBeforeGetDocument;
                        tracer.WriteFine("IMPORT; Get one document: " + connectorName + ": " + tspanGetDocument.TotalMilliseconds + " msec");

                        if (obj == null)
                        {
                            tracer.WriteInfo("Document " + document + " is not available or has been removed in the meantime. " + connectorName);
                        }
                        else
                        {
                            DateTime tBeforeRunDocument = DateTime.Now;
                            
                            // Any exception from runDocument, including a missing sitemap
                            // annotation, lands in the per-document catch below. One bad document
                            // therefore does not stop the others.
                            runDocument(document, obj, connectorName);
                            result.ImagesOK++;
                            result.Documents[document] = "OK";
                            // so the hsi server can show preliminary values during the run
                            setInterimResult(result);   

                            long timeSpan = (long)(DateTime.Now - tBeforeRunDocument).TotalMilliseconds;
                            tracer.WriteFine("IMPORT; Import one document: " + connectorName + ": " + timeSpan + " msec");
                            
                            tracer.WriteFiner("Document " + document + " transferred to target. " + connectorName);
                            
                            // Runs only after a successful transfer, so the counter reflects
                            // import time of good documents only.
                            Write2OCCPerformanceCounter(timeSpan);
                        }


                    }
                    catch (Exception ex)
                    {
                        result.ImagesFailed++;
                        // Documents maps each document name to "OK" or to its failure message. A
                        // later entry for the same name overwrites the earlier one.
                        result.Documents[document] = ex.Message;
                        setInterimResult(result);
                        tracer.WriteError("Processing document " + document + " failed. " + connectorName, ex);
                    }
                }

            }

            catch (Exception ex)
            {
                // Reached only for failures outside the per-document try, such as InitTransfer or
                // GetCurrentDocuments. In that case the pass ends with no documents counted as
                // processed.
                result.InitError = ex.Message;
                setInterimResult(result);
                tracer.WriteError("Init connector failed", ex);
            }

            finally
            {
                try
                {
                    consumer.TerminateTransfer();
                }
                catch (Exception ex)
                {
                    tracer.WriteError("Terminate transfer failed", ex);
                }
            }

            // The last-run file is written even when initialisation failed, so a failed pass still
            // counts as a run for scheduling. RetryProc tries 17 times with sleeps growing from 0
            // to 1500 ms before giving up.
            RetryProc<string, string>(File.WriteAllText, lastRunFileName, sStartTime);

            // so that the hsi server doesn't have to show preliminary values
            WriteResult(result);
            setInterimResult(null);

            return result;
        }

        /// <summary>
        /// The static flag is set after the first failure, so no handle in the process tries the
        /// counter again. The category and counter names are used as they stand.
        /// </summary>
        private void Write2OCCPerformanceCounter(long runTimeInMSec)
        {
            if (!hasPerformanceCounterException)
            {
                try
                {
                    PerformanceCounter perfCounter = new PerformanceCounter("AlraVia Capture Center", "Import", false);
                    perfCounter.RawValue = runTimeInMSec;
                }
                catch (Exception ex)
                {
                    hasPerformanceCounterException = true;
                    tracer.WriteFinest("Error writing to PerformanceCounter: only important in OCC !!");
                    tracer.WriteFinest(ex);
                }
            }
        }

        /// <summary>
        /// Transfer protocol: InitDocumentTransfer, then record the transfer for stateful
        /// consumers, then DoDocumentTransfer. Next RemoveAndFinish deletes the source, and only
        /// then CommitDocumentTransfer runs. Each consumer call may return a new transferId, which
        /// the next call receives.
        /// </summary>
        private void runDocument(string document, object oDocument, string connectorName)
        {
            object dData = oDocument;

            // DataPool and ConnectorDocument are normalised to a DataPool stamped with connector
            // metadata. Any other object type is passed to the consumer unchanged.
            if (oDocument is DataPool || oDocument is ConnectorDocument)
            {
                DataPool dp = oDocument is ConnectorDocument ? DataPoolHelper.MakeDataPool((ConnectorDocument)oDocument) : (DataPool)oDocument;

                Dictionary<string, string> metaData = new Dictionary<string, string>();
                // GetSitemapName can throw for virtual sitemaps. That happens before
                // InitDocumentTransfer, so the consumer never sees the document.
                metaData["Sitemap"] = GetSitemapName(oDocument);
                metaData["ConnectorGuid"] = connector.Guid.ToString();
                metaData["ConnectorName"] = connector.DisplayName;
                metaData["ConnectorInstanceName"] = connector.GetCurrentConfiguration().InstanceName;
                metaData["Filename"] = document;

                DataPoolHelper.SetMetaData(dp, metaData);

                dData = dp;
            }

            string transferId = consumer.InitDocumentTransfer(document);

            // Only stateful consumers get the .transfer record, because CleanUpTransferWorking
            // needs IsDocumentTransferDone to decide whether the source can be removed.
            if (IsStatefulConsumer(consumer))
            {
                SetState_TransferWorking(document, transferId);
            }

            try
            {
                tracer.WriteFine("Transfer document " + document + ". " + connectorName);
                transferId = consumer.DoDocumentTransfer(
                    transferId,
                    dData);
                tracer.WriteFine("Remove document " + document + ". " + connectorName);
                // The source is removed before the commit. If the commit throws, the catch below
                // rolls back, and then CleanUpTransferWorking finds the .transfer file already
                // cleared by RemoveAndFinish.
                RemoveAndFinish(document, dData);
                tracer.WriteFine("Commit document " + document + ". " + connectorName);
                transferId = consumer.CommitDocumentTransfer(transferId);
            }
            catch (Exception ex)
            {
                tracer.WriteFine("Rollback document " + document + ". " + connectorName);
                // Rollback receives the original exception. Any transferId it returns is appended
                // to the rethrown message.
                transferId = consumer.RollbackDocumentTransfer(transferId, ex);
                try
                {
                    // Asks a stateful consumer whether the document actually arrived despite the
                    // failure; if so, the source is removed.
                    CleanUpTransferWorking();
                }
                catch
                {
                    // no error catching here, final exception is rethrown
                }

                throw new Exception(ex.Message + (transferId == null ? "" : " " + transferId + "."));
            }
        }

        /// <summary>
        /// Called only from runDocument after DoDocumentTransfer succeeded. RemoveDocument runs
        /// first, so the source is gone before the commit.
        /// </summary>
        private void RemoveAndFinish(string document, object obj)
        {
            connector.RemoveDocument(document);

            // The per-document success callback goes to the connector only when the consumer is
            // not monitored. Monitored consumers report results through WriteDspResultsToConnector
            // instead. Only DataPool payloads qualify, which includes converted
            // ConnectorDocuments.
            if (connector.NeedFinishedInformations && !CanMonitorConsumer && obj is DataPool)
            {
                DataPool docData = obj as DataPool;
                FinishedArgs e = new FinishedArgs();
                e.Data = docData;
                e.HasError = false;
                connector.OnFinished(e);
            }

            if (IsStatefulConsumer(consumer))
            {
                ClearState_TransferWorking();
            }
        }

        /// <summary>
        /// Reconciles an interrupted transfer. If the stateful consumer confirms the recorded
        /// transfer id as done, the source document is removed so it is not imported again. The
        /// record is deleted in every case, including an unreadable record or a consumer that is
        /// not stateful.
        /// </summary>
        private void CleanUpTransferWorking()
        {
            if (IsInState_TransferWorking())
            {
                if (IsStatefulConsumer(consumer))
                {
                    TransferInfo transferInfo = ReadStateInfo_TransferWorking();
                    if (transferInfo != null)
                    {
                        if (((IStatefulConsumer)consumer).IsDocumentTransferDone(transferInfo.TransferId))
                        {
                            connector.RemoveDocument(transferInfo.Document);
                        }
                    }
                }
                ClearState_TransferWorking();
            }
        }

        /// <summary>
        /// Uses the project from the document's root "Sitemap" annotation only when the
        /// configuration implements IConnectorConfiguration2 with VirtualSitemap on and the
        /// document arrived as a DataPool. A ConnectorDocument always gets the configured SiteMap.
        /// </summary>
        private string GetSitemapName(object oDocument)
        {
            IConnectorConfiguration2 configuration2 = connector.GetCurrentConfiguration() as IConnectorConfiguration2;
            if (oDocument is DataPool && configuration2 != null && configuration2.VirtualSitemap)
            {
                DataPool dp = (DataPool)oDocument;
                Field f = (Field)dp.RootNode;
                Annotation a = f.Annotations["Sitemap"];
                if (a == null)
                {
                    throw new HotFolderException("Capture Document Reader project not specified.");
                }
                return a.Value;
            }
            return connector.GetCurrentConfiguration().SiteMap;
        }

        /// <summary>
        /// Stamps Stop and updates the in-memory cache before writing. A failed write therefore
        /// still leaves the new result visible to getLastResult.
        /// </summary>
        private void writeResult(RunningResult result)
        {
            result.Stop = DateTime.Now;

            lastResult = result;
            lock (lastResultSync)
            {
                writeObject<RunningResult>(lastResultFile, result);
            }
        }

        /// <summary>
        /// File.Create truncates any previous file. FormatterAssemblyStyle.Simple records assembly
        /// names without versions, so files written by one build can be read by another.
        /// </summary>
        private static void writeObject<T>(string fileName, object o)
        {
            BinaryFormatter serializer = new BinaryFormatter();
            serializer.AssemblyFormat = FormatterAssemblyStyle.Simple;
            using (FileStream fileStream = File.Create(fileName))
            {
                serializer.Serialize(fileStream, o);

                fileStream.Flush();
                fileStream.Close();
            }
        }

        private static T readObject<T>(string fileName)
        {
            BinaryFormatter deserializer = new BinaryFormatter();
            deserializer.AssemblyFormat = FormatterAssemblyStyle.Simple;
            using (FileStream fileStream = File.OpenRead(fileName))
            {
                return (T)deserializer.Deserialize(fileStream);
            }
        }

        /// <summary>
        /// Holds the engine-wide LastRunSync while reading. RetryFunc tries 22 times with sleeps
        /// from 0 to 2000 ms. The text is parsed with invariant culture to match
        /// ConvertToInvariantCulture.
        /// </summary>
        private DateTime getLastRun()
        {
            DateTime lastRun = DateTime.MinValue;

            try
            {
                lock (Engine.Instance.LastRunSync)
                {
                    if (File.Exists(lastRunFileName))
                    {
                        string sLastRun = RetryFunc<string, string>(File.ReadAllText, lastRunFileName);
                        lastRun = (DateTime)Convert.ChangeType(sLastRun, typeof(DateTime), CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception ex)
            {
                tracer.WriteWarning("Reading last run time failed", ex);
            }

            return lastRun;
        }

        /// <summary>
        /// Serves the cached result when there is one. Otherwise it loads the .result file once and
        /// returns null when there is no file or the read fails.
        /// </summary>
        private RunningResult getLastResult()
        {
            try
            {
                if (lastResult != null)
                {
                    return lastResult;
                }
                if (File.Exists(lastResultFile))
                {
                    lock (lastResultSync)
                    {
                        lastResult = readObject<RunningResult>(lastResultFile);
                    }
                }
                return lastResult;
            }
            catch (Exception ex)
            {
                tracer.WriteWarning("Reading last result failed", ex);
            }

            return null;
        }

        /// <summary>
        /// Stores a clone, because the run loop keeps mutating its result after each call. Readers
        /// then see a consistent snapshot.
        /// </summary>
        private void setInterimResult(RunningResult result)
        {
            lock (interimResultSync)
            {
                interimResult = (null != result) ? result.Clone() : null;
            }
        }

        private RunningResult getInterimResult()
        {
            lock (interimResultSync)
            {
                return interimResult;
            }
        }

        /// <summary>
        /// Only marks the instance. The marker stops further runs, and Destroy later removes the
        /// files.
        /// </summary>
        private void deleteInstance()
        {
            File.WriteAllText(deletedFileName, (string)Convert.ChangeType(DateTime.Now, typeof(string), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns false and records the engine's message in InitError instead of throwing, so run
        /// can persist the failed result.
        /// </summary>
        private bool checkConfiguration(RunningResult result)
        {
            try
            {
                Engine.Instance.CheckConfiguration(connector.GetCurrentConfiguration());
            }
            catch (Exception ex)
            {
                result.InitError = ex.Message;
                return false;
            }
            return true;
        }

        public IConnector Connetor => connector;
        public bool CanMonitorConsumer => IsMonitoredConsumer(consumer);
        /// <summary>
        /// A lock file means Running, regardless of whether the connector is enabled. An unlocked,
        /// disabled instance reports NotCompletelySaved.
        /// </summary>
        public ConnectorState State
        {
            get
            {
                if (IsInState_Running())
                {
                    return ConnectorState.Running;
                }
                if (connector.GetCurrentConfiguration().Enabled)
                {
                    return ConnectorState.Idle;
                }
                else
                {
                    return ConnectorState.NotCompletelySaved;
                }
            }
        }

        public bool Deleted => File.Exists(deletedFileName);


        /// <summary>
        /// Unregisters the handle from the engine and deletes the instance's state files, its
        /// connector folder and its configuration XML, which is named
        /// ConnectorGuid_InstanceGuid.xml. The .deleted marker goes last, so if an earlier step
        /// throws, the instance still reads as Deleted. All failures are logged as warnings and not
        /// rethrown.
        /// </summary>
        public void Destroy()
        {
            IConnectorConfiguration instance = connector.GetCurrentConfiguration();
            try
            {
                Engine.Instance.Instances.Remove(this);

                if (File.Exists(runningFileName))
                {
                    File.Delete(runningFileName);
                }
                if (File.Exists(lastRunFileName))
                {
                    File.Delete(lastRunFileName);
                }
                if (File.Exists(lastResultFile))
                {
                    File.Delete(lastResultFile);
                }
                if (File.Exists(runnowFileName))
                {
                    File.Delete(runnowFileName);
                }
                if (File.Exists(pendingFileName))
                {
                    File.Delete(pendingFileName);
                }

                string connectorFolder = Path.Combine(Engine.Instance.ConnectorBaseFolder, connector.GetCurrentConfiguration().InstanceGuid.ToString());
                if (Directory.Exists(connectorFolder))
                {
                    try
                    {
                        // Retries the recursive delete once after 100 ms. A second failure goes to
                        // the outer catch.
                        Directory.Delete(connectorFolder, true);
                    }
                    catch
                    {
                        Thread.Sleep(100);
                        Directory.Delete(connectorFolder, true);
                    }
                }

                string connectorFile = Path.Combine(Engine.Instance.ConfigurationFolder,
                                                    string.Format("{0}_{1}.xml", instance.ConnectorGuid.ToString(),
                                                                  instance.InstanceGuid.ToString()));
                if (File.Exists(connectorFile))
                {
                    File.Delete(connectorFile);
                }

                if (File.Exists(deletedFileName))
                {
                    File.Delete(deletedFileName);
                }

                tracer.WriteFine(string.Format("Cleaned up deleted connector instance {0} (name {1})", instance.ConnectorGuid, instance.InstanceName));
            }
            catch (Exception ex)
            {
                tracer.WriteWarning(string.Format("Clean up deleted connector instance {0} (name {1}) failed.", instance.ConnectorGuid, instance.InstanceName), ex);
            }
        }


        /// <summary>
        /// Each state is simply whether its file exists. The Set methods create an empty or stamped
        /// file, and the Clear methods rely on File.Delete not throwing when the file is missing.
        /// </summary>
        internal bool IsInState_RunNowRequested()
        {
            lock (lockFileSync)
            {
                return File.Exists(runnowFileName);
            }
        }

        /// <summary>
        /// Lets another thread, or the engine, request an immediate run that the next tick picks
        /// up.
        /// </summary>
        internal void SetState_RunNowRequested()
        {
            lock (lockFileSync)
            {
                File.WriteAllText(runnowFileName, string.Empty);
            }
        }

        private void ClearState_RunNowRequested()
        {
            lock (lockFileSync)
            {
                File.Delete(runnowFileName);
            }
        }

        internal bool IsInState_RunPending()
        {
            lock (lockFileSync)
            {
                return File.Exists(pendingFileName);
            }
        }

        /// <summary>
        /// The marker only reports that a run was requested. runIfNecessary deletes it at the start
        /// of every tick.
        /// </summary>
        internal void SetState_RunPending()
        {
            lock (lockFileSync)
            {
                File.WriteAllText(pendingFileName, string.Empty);
            }
        }

        private void ClearState_RunPending()
        {
            lock (lockFileSync)
            {
                File.Delete(pendingFileName);
            }
        }

        internal bool IsInState_Running()
        {
            lock (lockFileSync)
            {
                return File.Exists(runningFileName);
            }
        }

        private void SetState_Running()
        {
            lock (lockFileSync)
            {
                // The stamp is written with invariant culture, because checkRunningFile parses it
                // with DateTime.Parse using InvariantCulture.
                File.WriteAllText(runningFileName, ConvertToInvariantCulture(DateTime.Now));
            }
        }

        private void RefreshState_Running()
        {
            lock (lockFileSync)
            {
                File.WriteAllText(runningFileName, ConvertToInvariantCulture(DateTime.Now));
            }
        }

        private string GetState_RunningStamp()
        {
            lock (lockFileSync)
            {
                return File.ReadAllText(runningFileName);
            }
        }

        private void ClearState_Running()
        {
            lock (lockFileSync)
            {
                File.Delete(runningFileName);
            }
        }

        /// <summary>
        /// Records which document and transfer id are in flight as XML. CleanUpTransferWorking can
        /// then find them after a crash.
        /// </summary>
        private void SetState_TransferWorking(string document, string transferId)
        {
            lock (lockFileSync)
            {
                TransferInfo info = new TransferInfo { Document = document, TransferId = transferId };

                XmlSerializer infoSerializer = new XmlSerializer(typeof(TransferInfo));
                using (FileStream fileStream = File.OpenWrite(transferFileName))
                {
                    infoSerializer.Serialize(fileStream, info);

                    fileStream.Flush();
                }
            }
        }

        /// <summary>
        /// Returns null for a missing or unreadable record and logs a warning instead of throwing,
        /// so reconciliation can proceed and simply discard the record.
        /// </summary>
        private TransferInfo ReadStateInfo_TransferWorking()
        {
            lock (lockFileSync)
            {
                try
                {
                    if (!File.Exists(transferFileName))
                    {
                        return null;
                    }
                    using (TextReader textReader = new StreamReader(transferFileName))
                    {
                        XmlSerializer infoSerializer = new XmlSerializer(typeof(TransferInfo));
                        return (TransferInfo)infoSerializer.Deserialize(textReader);
                    }
                }
                catch (Exception ex)
                {
                    tracer.WriteWarning(string.Format("Ignoring transfer info from file '{0}'. {1}",
                        transferFileName, ex.Message));
                    return null;
                }
            }
        }

        private bool IsInState_TransferWorking()
        {
            lock (lockFileSync)
            {
                return File.Exists(transferFileName);
            }
        }

        private void ClearState_TransferWorking()
        {
            lock (lockFileSync)
            {
                if (File.Exists(transferFileName))
                {
                    File.Delete(transferFileName);
                }
            }
        }

        /// <summary>
        /// Only sets the flag. A run already in progress stops before its next document.
        /// </summary>
        internal void Stop()
        {
            lock (this.isStopRequestedSync)
            {
                this.isStopRequested = true;
            }
        }

        private bool IsStopRequested
        {
            get
            {
                lock (this.isStopRequestedSync)
                {
                    return this.isStopRequested;
                }
            }
        }

        #region Static

        /// <summary>
        /// tracer and the performance-counter flag are static, so they are shared by every handle
        /// in the process.
        /// </summary>
        private static readonly ITrace tracer = TraceManager.GetTracer(typeof(ConnectorHandle));
        private static bool hasPerformanceCounterException = false;

        /// <summary>
        /// Checks the runtime type, so the consumer field is tested as the object actually passed
        /// in, not its declared interface.
        /// </summary>
        private static bool IsMonitoredConsumer(IConsumer consumer)
        {
            return typeof(IMonitoredConsumer).IsAssignableFrom(consumer.GetType());
        }

        private static bool IsStatefulConsumer(IConsumer consumer)
        {
            return typeof(IStatefulConsumer).IsAssignableFrom(consumer.GetType());
        }

        private delegate void Proc<T1, T2>(T1 p1, T2 p2);

        /// <summary>
        /// Runs func until it succeeds. It sleeps i×100 ms after failure i and rethrows after the
        /// 17th attempt (i = 16), about 12 seconds of waiting in total.
        /// </summary>
        private static void RetryProc<T1, T2>(Proc<T1, T2> func, T1 p1, T2 p2)
        {
            for (int i = 0; ; ++i)
            {
                try
                {
                    func(p1, p2);
                    break;
                }
                catch
                {
                    if (i > 15) throw;
                    Thread.Sleep(i * 100);
                }
            }
        }

        private delegate TResult Func<TResult, T1>(T1 p1);

        /// <summary>
        /// Same pattern as RetryProc, but rethrows after the 22nd attempt (i = 21), about 21
        /// seconds of waiting in total.
        /// </summary>
        private static TResult RetryFunc<TResult, T1>(Func<TResult, T1> func, T1 p1)
        {
            for (int i = 0; ; ++i)
            {
                try
                {
                    return func(p1);
                }
                catch
                {
                    if (i > 20) throw;
                    Thread.Sleep(i * 100);
                }
            }
        }

        /// <summary>
        /// Produces the invariant-culture text form used for every stored timestamp, so it can be
        /// parsed back the same way on any machine locale. Fractional seconds are not kept.
        /// </summary>
        private static string ConvertToInvariantCulture(DateTime value)
        {
            return (string)Convert.ChangeType(value, typeof(string), CultureInfo.InvariantCulture);
        }

        #endregion Static
    }
}
