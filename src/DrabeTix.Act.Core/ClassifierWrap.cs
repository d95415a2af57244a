namespace DrabeTix.Act.Core {
	using System;
	using System.Reflection;
	using System.IO;
	using System.Runtime.Serialization.Formatters.Binary;

	/// <summary>
	/// Factory interface. It returns access to all types of basic interfaces.
	/// </summary>
	public class ClassifierFactory : IClassifierFactory {
		// wraps the classification classifier
		private ClassifierWrap classifierWrap;

		private ClassifierFactory(string assemblyName, string typeName) {
			classifierWrap = new ClassifierWrap(assemblyName,typeName);
		}

		/// <summary> Create a classifier from classifier assembly. </summary>
		/// <param name="assemblyName">Name (or relative path) of classifier assembly</param>
		/// <param name="typeName">Name of class type used to create classifier instance</param>
		/// <returns>Factory interface</returns>
		public static IClassifierFactory CreateClassifier( string assemblyName, string typeName ) {
			return new ClassifierFactory(assemblyName, typeName);
		}

		/// <summary>
		/// Retrieves ITraining interface.
		/// </summary>
		/// <returns> Training interface </returns>
		public ITraining GetTrainingInterface() {
			return classifierWrap.ITraining;
		}

		/// <summary>
		/// Retrieves IClassification interface.
		/// </summary>
		/// <returns> Base classification interface </returns>
		public IClassification GetClassificationInterface() {
			return classifierWrap.IClassification;
		}

		/// <summary>
		/// Retrieves IBase interface.
		/// </summary>
		/// <returns> Base interface </returns>
		public IBase GetBaseInterface() {
			return classifierWrap.IBase;
		}

		/// <summary>
		/// Retrieves IPersistence interface.
		/// </summary>
		/// <returns> Persistence interface </returns>
		public IPersistence GetPersistenceInterface() {
			return classifierWrap;
		}

		/// <summary>
		/// Retrieves IInternal interface.
		/// </summary>
		/// <returns> Internal interface </returns>
		public IInternal GetInternalInterface() {
			return classifierWrap.IInternal;
		}

	}

	/// <summary>
	/// ClassifierWrap.
	/// </summary>
	internal class ClassifierWrap : IPersistence {
		// the classifier instance
		private object classifier;

		// the assembly of the classifier type
		private Assembly classifierAssembly;

		// the name of the file loaded last
		private string loadedFileName = "";

		// the file aceess helper
		private FileAccessHelper fileAccessHelper = new FileAccessHelper();

		internal ClassifierWrap( string assemblyName, string typeName ) {
			if(Path.GetDirectoryName(assemblyName).Length == 0){
				string thisDirPath = Path.GetDirectoryName(new Uri(this.GetType().Assembly.CodeBase).LocalPath);
				if(thisDirPath.StartsWith(@"file:\")){
					thisDirPath = thisDirPath.Replace(@"file:\", "");
				}
				assemblyName = thisDirPath + @"\" + assemblyName;
			}

			Assembly assy = Assembly.LoadFrom(assemblyName);
			classifier = assy.CreateInstance( typeName );
			classifierAssembly = assy;
		}

		internal IBase IBase {
			get {
				return (IBase)classifier;
			}
		}

		internal ITraining ITraining {
			get {
				return (ITraining)classifier;
			}
		}

		internal IClassification IClassification {
			get {
				return (IClassification)classifier;
			}
		}

		internal IInternal IInternal {
			get {
				return (IInternal)classifier;
			}
		}


		/// <summary> Simple load of classifier </summary>
		/// <param name="fileName">Name of file to load classifier from</param>
		/// <returns>Success (must be TRUE)</returns>
		public bool Load( string fileName ) {

			bool bret=true;
			object objOriginalFile = null;
			using(Stream stream = fileAccessHelper.GetInputStream(fileName, ref objOriginalFile)){
				loadedFileName = fileName;
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new ClassifierBinder(classifierAssembly, null);
				classifier = formatter.Deserialize(stream);
			}
			return bret;
		}

		/// <summary> Simple save of classifier </summary>
		/// <param name="fileName">Name of file to save classifier</param>
		public void Save( string fileName ) {
			object objFileVersion = FileAccessHelper.GetCurrentVersion(fileName);
			
			using(Stream stream = fileAccessHelper.GetOutputStream(fileName, objFileVersion)){
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, this.classifier);
			}
		}

		/// <summary> Members to read and save instance + header info </summary>
		/// <param name="fileName">Name of file to load classifier from</param>
		/// <param name="header">an optional data object which describes classifier specifics </param>
		/// <param name="iWaitDialog">provides event reporting </param>
		/// <param name="readHeader">the header read from the file</param>
		/// <returns>Success (must be TRUE)</returns>
		public bool Load( string fileName, object header, IWaitDialog iWaitDialog, out object readHeader ) {

			bool bret=true;
			readHeader = null;
			object objOriginalFile = null;
			using(Stream stream = fileAccessHelper.GetInputStream(fileName, ref objOriginalFile)){
					loadedFileName = fileName;
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new ClassifierBinder(classifierAssembly, header);
				readHeader = formatter.Deserialize(stream);
				
				if( readHeader.Equals( header ) ) {
					try{
						if(iWaitDialog != null){
							iWaitDialog.SetLabel("Loading classifier from " + Path.GetFileNameWithoutExtension(fileName) + " ...");
							iWaitDialog.Show();
							iWaitDialog.Refresh();
						}
						classifier = formatter.Deserialize(stream);
					}
					finally{
						if(iWaitDialog != null){
							iWaitDialog.Hide();
						}
					}
				} else {
					bret = false;
				}
			}

			return bret;
		}

		/// <summary> Members to read and save instance + header info </summary>
		/// <param name="fileName">Name of file to save classifier</param>
		/// <param name="header">an optional data object which describes classifier specifics </param>
		public void Save( string fileName, object header ) {

			object objFileVersion = FileAccessHelper.GetCurrentVersion(fileName);
			using(Stream stream = fileAccessHelper.GetOutputStream(fileName, objFileVersion)){
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, header);
				formatter.Serialize(stream, this.classifier);
			}
		}

		/// <summary> Get raw index as byte array </summary>
		/// <returns> normalized inverted index as byte array </returns>
		public byte[] GetIndex()
		{
			byte[] invertedIndex = null;
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, this.classifier);
				invertedIndex = stream.ToArray();
			}
			return invertedIndex;
		}

		/// <summary> Set raw index from byte array </summary>
		/// <param name="invertedIndex"> normalized inverted index as byte array </param>
		public void SetIndex(byte[] invertedIndex)
		{
			this.classifier = null;
			using (MemoryStream stream = new MemoryStream(invertedIndex))
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Binder = new ClassifierBinder(classifierAssembly, null);
				this.classifier = formatter.Deserialize(stream);
			}

		}

	} // end class ClassifierWrap

}
