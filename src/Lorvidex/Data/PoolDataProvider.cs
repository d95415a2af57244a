/*
 * Feeds pools from a list of file paths, one at a time. GetNextData loads the file at the head of
 * the list without removing it, and the data context later calls PoolDone either to drop that file
 * or to leave it there for another load. The constructor turns off reject and sets a save prompt
 * for closing.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.Base;
using System.IO;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Runtime.Link;
using System.Windows.Forms;
using Lorvidex.Services;
using Lorvidex.Data.Properties;

namespace Lorvidex.Data
{
    /// <summary>
    /// This data provider opens a file containing a predefined pool.
    /// </summary>
    public class PoolDataProvider : FlowDataProvider
    {
        private ProcessingState processingState;

        public List<string> PoolFilenames { get; set; }

        public PoolDataProvider()
        {
            PoolFilenames = new System.Collections.Generic.List<string>();
            supportsSave    = true;
            supportsCancel  = true;
            supportsReject  = false;
            supportsReload  = true;
            hasBacklog      = false;
            askOnClose      = Resources.SaveTheCurrentDocumentS;
        }

        public override string PollingText
        {
            get
            {
                return Resources.Processing;
            }
        }
        public override bool HasMoreData
        {
            // processingState starts as Idle, the enum's default value, and PoolDone resets it to
            // Idle.
            get { return PoolFilenames.Count > 0 && processingState == ProcessingState.Idle; }
        }

        public override IDataContext GetNextData()
        {
            if (!HasMoreData)
                return null;

            var dataPool = new DataPool();
            try
            {
                // A file that fails to load stays at the head of the list, so the next call
                // retries the same path.
                dataPool.Load(PoolFilenames[0]);
                // Stores the pool file's folder in the root HomePath annotation.
                FlowDataProvider.GetHomePathAnnotation(dataPool).Value = Path.GetDirectoryName(PoolFilenames[0]);
                return new PoolDataContext(this, dataPool) { Filename = PoolFilenames[0] };
            }
            catch (Exception e)
            {
                FlowDataProvider.Trace.WriteError("Cannot process pool " + PoolFilenames[0] + ": " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Passing remove=true needs a non-empty list, because RemoveAt(0) on an empty list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void PoolDone(bool remove)
        {
            if (remove)
            {
                PoolFilenames.RemoveAt(0);
            }

            processingState = ProcessingState.Idle;
        }

        enum ProcessingState
        {
            Idle,
            PoolOpen
        };
    }
}
