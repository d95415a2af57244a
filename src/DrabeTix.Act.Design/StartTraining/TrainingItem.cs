namespace DrabeTix.Act.Design.StartTraining
{
	/// <summary>
	/// A TrainingItem holds information about a document to train (FileName, DocumentClass)
	/// </summary>
	public class TrainingItem
	{
		/// <summary>
		/// Initializes a new TrainingItem object.
		/// </summary>
		/// <param name="name">Item name.</param>
		/// <param name="isDocument">Indicates if the item is a document.</param>
		/// <param name="fileName">Filename of the training document.</param>
		/// <param name="needsProcessing">True: need OCR-Run, False: already processed.</param>
        public TrainingItem(string name, bool isDocument, string fileName, bool needsProcessing)
		{
			this.name = name;
			this.isDocument = isDocument;
            this.fileName = fileName;
            this.needsProcessing = needsProcessing;
		}

		/// <summary>
		/// Only Name and ClassName can change after construction; the rest is fixed by the
		/// extension that built the item.
		/// </summary>
		private bool isDocument = false;
		private string name = "";
		/// <summary>
		/// Null means no ClassName annotation is added; empty adds the annotation but no
		/// auto-training.
		/// </summary>
		private string className = null;
		private string fileName = "";
		/// <summary>
		/// False means the file is added to training as is, with no OCR run and a quality of 0.
		/// </summary>
		private bool needsProcessing;

		/// <summary>
		/// Name of training document
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// Class Name for training. Null if no class should used for training.
		/// </summary>
		public string ClassName
		{
			get { return className; }
			set { className = value; }
		}

		/// <summary>
		/// True if item is a document
		/// </summary>
		public bool IsDocument
		{
			get { return isDocument; }
		}

		/// <summary>
		/// File name of the training document
		/// </summary>
		public string FileName
		{
			get { return fileName; }
		}

		/// <summary>
		/// True if document need to be passed to ocr
		/// </summary>
		public bool NeedsProcessing
		{
			get { return needsProcessing; }
		}
	}
}
