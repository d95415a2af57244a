using System;
using System.IO;
using System.Xml.Serialization;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.Yn
{
    /// <summary>
    /// A test document of a sitemap project: its source file, the data pool that a test run starts
    /// from, and the result of the last run. The project keeps its items in "&lt;name&gt;.inputs".
    /// </summary>
    public class InputItem
    {
        private string name = string.Empty;
        private string description = string.Empty;
        private string source = string.Empty;
        private DataPool dataPool;
        private OutputItem outputItem = new OutputItem();

        public InputItem()
        {
        }

        public InputItem(string name, string description, string source)
            : this(name, description, source, CreateDataPool(source))
        {
        }

        public InputItem(string name, string description, string source, DataPool dataPool)
        {
            this.name = name;
            this.description = description;
            this.source = source;
            this.dataPool = dataPool;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>The document file; absolute while the project is open.</summary>
        public string Source
        {
            get { return source; }
            set { source = value; }
        }

        public OutputItem OutputItem
        {
            get { return outputItem; }
            set { outputItem = value; }
        }

        /// <summary>Built from the source on load; not written to the input list.</summary>
        [XmlIgnore]
        public DataPool DataPool
        {
            get { return dataPool; }
            set { dataPool = value; }
        }

        /// <summary>The image node (//image) of the item's data pool that a test run reads.</summary>
        public ImageSource GetImageSource()
        {
            return (ImageSource)dataPool.SelectSingleNode("//image");
        }

        /// <summary>An empty data pool that holds the file (a scanned page) as its one image; without the file, an empty pool.</summary>
        public static DataPool CreateDataPool(string source)
        {
            DataPool pool = new DataPool();
            if (!string.IsNullOrEmpty(source) && File.Exists(source))
                pool.RootNode.Sources.Add(new ImageSource(pool, source));
            return pool;
        }
    }

    /// <summary>The result of an input item's last test run: the cache folder it left and the data pool or error.</summary>
    public class OutputItem
    {
        private string cacheLocation = string.Empty;
        private long processingTime;
        private DataPool result;
        private Exception exception;

        /// <summary>The cache folder of the run; empty when there is none.</summary>
        public string CacheLocation
        {
            get { return cacheLocation; }
            set { cacheLocation = value; }
        }

        /// <summary>Ticks the run took.</summary>
        public long ProcessingTime
        {
            get { return processingTime; }
            set { processingTime = value; }
        }

        [XmlIgnore]
        public DataPool Result
        {
            get { return result; }
        }

        [XmlIgnore]
        public Exception Exception
        {
            get { return exception; }
        }

        public void InitOutputItem(string cacheLocation, DataPool result)
        {
            this.cacheLocation = cacheLocation;
            this.result = result;
            exception = null;
        }

        public void InitOutputItem(string cacheLocation, Exception exception)
        {
            this.cacheLocation = cacheLocation;
            this.exception = exception;
            result = null;
        }

        public void Reset()
        {
            cacheLocation = string.Empty;
            processingTime = 0;
            result = null;
            exception = null;
        }

        /// <summary>Whether the run left a result data pool.</summary>
        public bool HasResultData()
        {
            return result != null;
        }

        public bool HasAnyResult()
        {
            return result != null || exception != null || Directory.Exists(cacheLocation);
        }
    }
}
