using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// A document that a connector read as raw bytes; DataPoolHelper.MakeDataPool turns it into a data pool.
    /// </summary>
    public class ConnectorDocument
    {
        public ConnectorDocument(string name, byte[] data)
        {
            Name = name;
            Data = data;
        }

        public string Name { get; private set; }
        public byte[] Data { get; private set; }
        public string Extension { get; set; }
        public Dictionary<string, string> MetaData { get; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// A document of the error folder: "X" with its info file "X.error".
    /// </summary>
    [Serializable]
    public class ErrorDocument
    {
        public string DateTime;
        public string ErrorText;
        public string FileName;
        public string Path;
    }

    /// <summary>
    /// Tells a connector that a document it handed over is finished.
    /// </summary>
    public class FinishedArgs : EventArgs
    {
        public bool HasError;
        public string DocumentPath;
        public string ErrorFilePath;
        public DataPool Data;
    }

    /// <summary>
    /// The file that the runner writes into a connector instance's Events folder when a document is finished.
    /// </summary>
    public class FinishEvent
    {
        public bool HasErrors;
        public string DocumentFileName;
        public string ErrorFileName;
    }

    /// <summary>
    /// The document in transfer to a stateful consumer, kept in "&lt;InstanceGuid&gt;.transfer".
    /// </summary>
    public class TransferInfo
    {
        public string Document;
        public string TransferId;
    }
}

namespace DrabeTix.Runtime.HotFolders.Library
{
    /// <summary>
    /// The counts of one run of a connector instance.
    /// </summary>
    [Serializable]
    public class RunningResult
    {
        public DateTime Start = DateTime.Now;
        public DateTime Stop;
        public int Images;
        public int ImagesOK;
        public int ImagesFailed;
        public string InitError;
        public Dictionary<string, string> Documents = new Dictionary<string, string>();

        public RunningResult Clone()
        {
            RunningResult clone = (RunningResult)MemberwiseClone();
            clone.Documents = new Dictionary<string, string>(Documents);
            return clone;
        }
    }
}
