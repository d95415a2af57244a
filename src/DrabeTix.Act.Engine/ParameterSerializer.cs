/*
 * Holds one classifier component's configuration and builds it from the component's XML element.
 * The older layout, which has a connection child, is read by MigrateFromDSP1_5. Any other layout
 * is rewritten and run through XmlSerializer, after which Initialize sets the module name, file
 * paths and threshold handlers. Most setters ignore equal values, set a flag on the pending
 * ParameterEventArgs and call OnParameterChanged, which passes those flags to ParameterChanged
 * subscribers and starts a fresh set. Threshold and class-name events join the same path, and
 * CopyTo and SetRepository move settings between instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DrabeTix.Art.Repository;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Act.Engine
{
	/// <summary>
	/// Enables to Serialize Parameters of an Act Component.
	/// </summary>
    [Serializable]
    public class ParameterSerializer: INotifyPropertyChanged
	{
		private ClassificationType classificationType;
		private SetDocumentType setDocumentType;
		private ClassifierMode classifierMode;
		/// <summary>
		/// String-array form of the search/replace pairs, one [search, replace] array per pair; it
		/// and textTransformationPairs are each rebuilt from the other by the two
		/// TextTransformation properties, so the order of reads decides which one is the source.
		/// </summary>
		private List<string[]> textTransformations;
		private ClassNames classNames;
		private bool classifyUnknownsOnly;
		/// <summary>
		/// Empty until Initialize or the migration fills it, by default from the module name with
		/// invalid characters removed.
		/// </summary>
		private string resultField = "";
		private string classFilterField = "";
		/// <summary>
		/// Must stay at least 1; the setter throws for smaller values.
		/// </summary>
		private int stopReadingAfterPage = 1;
	    private Thresholds thresholds = new Thresholds();

		private string classNamesFileName = "";
		private string cacheFileName = "";
		private string moduleName = "";
		private string repositoryName = "";
		private string classFilter = "";
        /// <summary>
        /// Carries computer, instance, database, user and the encrypted login password; both
        /// constructors switch its RepositoryMode to ACT.
        /// </summary>
        private ServerConnection computerConnection = new ServerConnection();
	    private bool isTrainable = true;
		private float costFactor = 2;
		private string currentClassTreeRoot = EngineClassTree.GetClassTreePath("", EngineClassTree.TreeType.NoClassTree);
		private bool tuned;
		private string ignoreRegularExpression = "";
		private string ignoreRegularExpressionTestString = "";
		private bool trainingAnalyzeMode;
		private bool useTextTransformations;
		/// <summary>
		/// Default 50; changes to it and to poorOcrQualityClassName set the ClassifierComputed flag
		/// instead of EngineParameterChanged.
		/// </summary>
		private int ocrQualityThreshold=50;
		private string poorOcrQualityClassName = "";
		private List<TextTransformationPair> textTransformationPairs;

		/// <summary>
		/// Pending change flags that setters fill before calling OnParameterChanged, which passes
		/// them on and replaces them with a fresh instance.
		/// </summary>
		[NonSerialized] private ParameterEventArgs parameterEventArgs = new ParameterEventArgs();

        /// <summary>
        /// Event fires when Parameters changed
        /// </summary>
        public event EventHandler<ParameterEventArgs> ParameterChanged;

        /// <summary>
        /// Event that is raised when a property has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Constructor of class Parameters for configuration file entry
		/// </summary>
		/// <param name="xmlNodeParameters"></param>
		/// <param name="basePath"></param>
		public ParameterSerializer(XmlNode xmlNodeParameters, string basePath)
		{
            // default: RepositoryMode.Tcp, this code's ACT
            computerConnection.RepositoryMode = RepositoryMode.ACT;
			// Migration runs before the threshold handlers below are attached, so the thresholds
			// change notice raised while loading does not reach this class.
			MigrateFromDSP1_5(xmlNodeParameters, basePath);

			thresholds.SelectedClassEvent += thresholds_SelectedClassEvent;
			thresholds.ThresholdsChangedEvent += thresholds_ThresholdsChangedEvent;
			// Starts with an empty set of change flags once loading is done.
			parameterEventArgs = new ParameterEventArgs();
		}

		/// <summary>
		/// Used by XmlSerializer in GetParameterSerializer; Initialize has to be called afterwards
		/// to set the module name, file paths and threshold event handlers.
		/// </summary>
		public ParameterSerializer()
		{
            // default: RepositoryMode.Tcp, this code's ACT
            computerConnection.RepositoryMode = RepositoryMode.ACT;
        }

		#region properties

		public ClassificationType ClassificationType
		{
			get { return classificationType; }
			set { if (classificationType != value)
				{
					classificationType = value;
			        parameterEventArgs.EngineParameterChanged = true;
                    OnParameterChanged();
					OnPropertyChanged("ClassificationType");
				}
			}
		}

        /// <summary>
        /// Not used anymore except for compatibility
        /// </summary>
        [XmlIgnore]
        public string Connection
        {
            // Always null; assigning a connection string instead splits it into computer,
            // repository, user and password through MigrateConnectionString.
            get { return null; }
            set
            {
                // only for serialization
                MigrateConnectionString(value);
            }
        }

        /// <summary>
        /// Not used anymore except for compatibility
        /// </summary>
        [XmlIgnore]
        public bool ConnectionSpecified { get { return !string.IsNullOrEmpty(ComputerName) && (!string.IsNullOrEmpty(RepositoryName) || !string.IsNullOrEmpty(computerConnection.DatabaseName)); } }

        /// <summary>
        ///  Name of the Repository used
        /// </summary>
        public string RepositoryName
        {
            get { return repositoryName; }
            set
            {
                // A null name throws, while an empty name is accepted and counts as a change.
                if (value == null)
                    throw new ArgumentNullException("repositoryName");

                if (repositoryName != value)
				{
                    parameterEventArgs.EngineParameterChanged = true;
                    repositoryName = value;
                    OnParameterChanged();
					OnPropertyChanged("RepositoryName");
				}
            }
        }

	    [XmlIgnore]
	    public string ClassFilter
	    {
            get { return classFilter; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("ClassFilter");

                if (classFilter != value)
                {
                    // Sets ClassFilterChanged rather than EngineParameterChanged and raises no
                    // PropertyChanged, unlike the other string setters.
                    parameterEventArgs.ClassFilterChanged = true;
                    classFilter = value;
                    OnParameterChanged();
                }
            }
	    }

        /// <summary>
        /// Name of the Computer (Server) where Repository resides
        /// </summary>
        [XmlIgnore]
        public string ComputerName
        {
            get
            {
                // Stored on computerConnection, so replacing ComputerConnection also changes this
                // value.
                return computerConnection.ComputerName;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("ComputerName");

                // An empty name is silently ignored and the previous computer name stays; only
                // null throws.
                if (computerConnection.ComputerName != value && value != "")
                {
                    parameterEventArgs.EngineParameterChanged = true;
                    computerConnection.ComputerName = value;
                    OnParameterChanged();
                    OnPropertyChanged("ComputerName");
                }
            }
        }

        [XmlIgnore]
        public string LoginUser
        {
            get
            {
                // A null user on the connection reads as an empty string.
                if (computerConnection.LoginUser != null)
                    return computerConnection.LoginUser;
                return "";
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("LoginUser");

                if (computerConnection.LoginUser != value)
                {
                    parameterEventArgs.EngineParameterChanged = true;
                    computerConnection.LoginUser = value;
                    OnParameterChanged();
                    OnPropertyChanged("LoginUser");
                }
            }
        }

        [XmlIgnore]
        public string LoginPassword
        {
            get
            {
                // The connection holds the password encrypted; it is decrypted on each read, and
                // an empty stored value reads as empty without decryption.
                if (!string.IsNullOrEmpty(computerConnection.LoginPassword))
                    return Cryptography.Decrypt(computerConnection.LoginPassword);
                return "";
            }

            set
            {
                if (value == null)
                    throw new ArgumentNullException("LoginPassword");

                if (computerConnection.LoginPassword != value)
                {
                    parameterEventArgs.EngineParameterChanged = true;
                    if (value == null)
                        value = "";
                    // An empty password is stored as empty text; any other value is encrypted
                    // before it is put on the connection.
                    computerConnection.LoginPassword = value.Length == 0 ? "" : Cryptography.Encrypt(value);
                    OnParameterChanged();
                    OnPropertyChanged("LoginPassword");
                }
            }
        }

        public ServerConnection ComputerConnection
        {
            get { return computerConnection; }
            set
            {
                // Replaces the whole connection object without setting any change flag or raising
                // ParameterChanged.
                computerConnection = value;
                OnPropertyChanged("ComputerConnection");
            }
        }

		public string ResultField
		{
			get { return resultField; }
			set
			{
				if (value == null) throw new ArgumentNullException("ResultField");
				// ClassNameIsValid returns a reason text, and any non-empty reason rejects the
				// name; "sources" is rejected as well.
				var reason = ClassNames.ClassNameIsValid(value);
				if (!string.IsNullOrEmpty(reason)) throw new ArgumentOutOfRangeException("Result Field", value, reason);
				if (value == "sources") throw new ArgumentOutOfRangeException("Result Field", value, "'sources' is not allowed as name for a result field.");
				if (resultField != value)
				{
					resultField = value;
					parameterEventArgs.EngineParameterChanged = true;
					OnParameterChanged();
					OnPropertyChanged("ResultField");
				}
			}
		}

		public string ClassFilterField
		{
			get { return classFilterField; }
			set
			{
				if (value == null) throw new ArgumentNullException("ClassFilterField");
				// An empty field name skips validation, whereas ResultField validates every value.
				if (!string.IsNullOrEmpty(value))
				{
					var reason = ClassNames.ClassNameIsValid(value);
					if (!string.IsNullOrEmpty(reason)) throw new ArgumentOutOfRangeException("ClassFilterField", value, reason);
				}
				if (classFilterField != value)
				{
					classFilterField = value;
					parameterEventArgs.EngineParameterChanged = true;
					OnParameterChanged();
					OnPropertyChanged("ClassFilterField");
				}
			}
		}

		public int StopReadingAfterPage
		{
			get { return stopReadingAfterPage; }
			set
			{
				if (value < 1)
					throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, "stopReadingAfterPage {0} < 1", value));
				if (stopReadingAfterPage != value)
				{
					stopReadingAfterPage = value;
					parameterEventArgs.EngineParameterChanged = true;
					OnParameterChanged();
					OnPropertyChanged("StopReadingAfterPage");
				}
			}
		}

		public float CostFactor
		{
			get { return costFactor; }
			set
			{
				// Values within 0.000001 of the current one count as equal; a real change raises
				// ParameterChanged with no flag set.
				if (Math.Abs(costFactor - value) > 0.000001)
				{
					costFactor = value;
					OnParameterChanged();
					OnPropertyChanged("CostFactor");
				}
			}
		}

	    public Thresholds Thresholds
		{
			get { return thresholds; }
			// Replaces the object without attaching the threshold handlers; those are attached
			// only in the XML constructor and in Initialize.
			set { thresholds = value; }
		}

		public SetDocumentType SetDocumentType
		{
			get { return setDocumentType; }
			set {
				if (setDocumentType != value)
				{
					setDocumentType = value;
					parameterEventArgs.EngineParameterChanged = true;
					OnParameterChanged();
					OnPropertyChanged("SetDocumentType");
				}
			}
		}

		public bool ClassifyUnknownsOnly
		{
			get { return classifyUnknownsOnly; }
			set
			{
				if (classifyUnknownsOnly != value)
				{
					classifyUnknownsOnly = value;
					parameterEventArgs.EngineParameterChanged = true;
					OnParameterChanged();
					OnPropertyChanged("ClassifyUnknownsOnly");
				}
			}
		}

		public ClassifierMode ClassifierMode
		{
			get { return classifierMode; }
			set {
				if (classifierMode != value)
				{
					classifierMode = value;
					parameterEventArgs.EngineParameterChanged = true;
					OnParameterChanged();
					OnPropertyChanged("ClassifierMode");
				}
			}
		}

		public string IgnoreRegularExpression
		{
			get { return ignoreRegularExpression; }
			set
			{
				if (ignoreRegularExpression != value)
				{
					ignoreRegularExpression = value;
					parameterEventArgs.EngineParameterChanged = true;
					OnParameterChanged();
					OnPropertyChanged("IgnoreRegularExpression");
				}
			}
		}

		public string IgnoreRegularExpressionTestString
		{
			get { return ignoreRegularExpressionTestString; }
			set
			{
				if (ignoreRegularExpressionTestString != value)
				{
					ignoreRegularExpressionTestString = value;
					// Raises ParameterChanged without setting any flag.
					OnParameterChanged();
					OnPropertyChanged("IgnoreRegularExpressionTestString");
				}
			}
		}

		public string CurrentClassTreeRoot
		{
			get { return currentClassTreeRoot; }
			set {
				if (currentClassTreeRoot != value) {
					currentClassTreeRoot = value;
					// Goes through OnClassTreeChanged, which sets the ClassTreeChanged flag.
					OnClassTreeChanged();
				}
			}
		}

		/// <summary>
		/// This flag and TrainingAnalyzeMode raise no events when changed.
		/// </summary>
		public bool IsTrainable
		{
			get { return isTrainable; }
			set { isTrainable = value; }
		}

		public bool TrainingAnalyzeMode
		{
			get { return trainingAnalyzeMode; }
			set { trainingAnalyzeMode = value; }
		}

		public bool Tuned
		{
			get { return tuned; }
			set
			{
				if (tuned != value)
				{
					tuned = value;
					parameterEventArgs.EngineParameterChanged = true;
					OnParameterChanged();
					OnPropertyChanged("Tuned");
				}
			}
		}

		[XmlIgnore]
		public string ClassNamesFileName
		{
			// Set only by Initialize and the migration, as basePath combined with the module name
			// plus "Classes.txt"; for module "Inv" and base path "cfg" it is "cfg\InvClasses.txt",
			// and the cache file is "cfg\Inv.bin".
			get { return classNamesFileName; }
		}

		[XmlIgnore]
		public string CacheFileName
		{
			get { return cacheFileName; }
			set { cacheFileName = value; }
		}

		[XmlIgnore]
		public List<string[]> TextTransformations
		{
			get
			{
				// Rebuilt from textTransformationPairs on every read while UseTextTransformations
				// is on, which also refreshes the string-array form that TextTransformationPairs
				// reads; returns null when off.
				if (useTextTransformations)
				{
					textTransformations = new List<string[]>();
					if (textTransformationPairs != null)
					{
						foreach (TextTransformationPair ttp in textTransformationPairs)
						{
							textTransformations.Add(new string[]{ttp.Search, ttp.Replace});
						}
					}
					return textTransformations;
				}
				return null;
			}
		}

		public bool UseTextTransformations
		{
			get { return useTextTransformations; }
			// A plain switch without events; TextTransformations and the pairs setter both check
			// it.
			set { useTextTransformations = value; }
		}

		public List<TextTransformationPair> TextTransformationPairs {
			get
			{
				// Rebuilt from the string-array form on every read, so after the setter stores new
				// pairs this returns an empty list until TextTransformations is read with
				// UseTextTransformations on.
				textTransformationPairs = new List<TextTransformationPair>();
				if (textTransformations != null)
				{
					foreach (string[] ttp in textTransformations)
					{
						var pair = new TextTransformationPair();
						pair.Search = ttp[0];
						pair.Replace = ttp[1];
						textTransformationPairs.Add(pair);
					}
				}
				return textTransformationPairs;
			}
			set
			{
				// Clears the string-array form; events fire only while UseTextTransformations is
				// on.
				textTransformations = null;
				textTransformationPairs = value;
				if (UseTextTransformations)
				{
					parameterEventArgs.EngineParameterChanged = true;
					OnParameterChanged();
					OnPropertyChanged("TextTransformationPairs");
				}
			}
		}

		[XmlIgnore]
		public ClassNames ClassNames
		{
			get
			{
			    // Created once, on the first read after a class-names file name exists; before
			    // that, or after loading with an empty base path, this returns null.
			    if (classNames == null && !String.IsNullOrEmpty(ClassNamesFileName))
				{
					ActEngine.CreateEngine();

                    classNames = new ClassNames(ClassNamesFileName);
					// Class-name changes are forwarded as the ClassNamesChanged flag through
					// iClassNames_ClassNamesChanged.
					classNames.ClassNamesChanged += iClassNames_ClassNamesChanged;

				}

				return classNames;
			}
		}

		[XmlIgnore]
		public string ModuleName
		{
			get { return moduleName; }
		}

		public int OcrQualityThreshold
		{
			get { return ocrQualityThreshold; }
			set
			{
				if (ocrQualityThreshold != value)
				{
					ocrQualityThreshold = value;
					parameterEventArgs.ClassifierComputed = true;
					OnParameterChanged();
					OnPropertyChanged("OcrQualityThreshold");
				}
			}
		}

		public string PoorOcrQualityClassName
		{
			get { return poorOcrQualityClassName; }
			set
			{
                if (value == null)
                    throw new ArgumentNullException("PoorOcrQualityClassName");

                if (poorOcrQualityClassName != value)
				{
					poorOcrQualityClassName = value;
					parameterEventArgs.ClassifierComputed = true;
					OnParameterChanged();
					OnPropertyChanged("PoorOcrQualityClassName");
				}
			}
		}

		#endregion

		/// <summary>
		/// Completes an instance built by XmlSerializer or the target of CopyTo: stores the module
		/// name, fills an empty ResultField, sets the file paths, attaches threshold handlers and
		/// resolves the database name.
		/// </summary>
		public void Initialize(string moduleName, string basePath)
		{
			this.moduleName = moduleName;
			if (string.IsNullOrEmpty(resultField))
			{
				ResultField = ClassNames.IgnoreInvalidCharacters(moduleName);
            }

            classNamesFileName = Path.Combine(basePath, moduleName + "Classes.txt");
            cacheFileName = Path.Combine(basePath, moduleName + ".bin");

			thresholds.SelectedClassEvent += thresholds_SelectedClassEvent;
			thresholds.ThresholdsChangedEvent += thresholds_ThresholdsChangedEvent;

		    parameterEventArgs = new ParameterEventArgs();

            
            // Only when no database name is known and a repository name is set is an engine
            // configured with the connection and GetRepositoryAdministration called; the database
            // and repository names are then read back from its settings.
            if (ComputerConnection.DatabaseName == null)
            {               
                if (!string.IsNullOrEmpty(RepositoryName))
                {
                    // find database name by repository name
                    var engine = new EngineV3();
                    engine.Settings.ComputerName = ComputerConnection.ComputerName;
                    engine.Settings.InstanceName = ComputerConnection.InstanceName;
                    engine.Settings.LoginUser = ComputerConnection.LoginUser;
                    // The decrypted password from the property is passed, not the encrypted value
                    // stored on the connection.
                    engine.Settings.LoginPassword = LoginPassword;
                    engine.Settings.RepositoryMode = ComputerConnection.RepositoryMode;
                    engine.Settings.RepositoryName = RepositoryName;
                    engine.GetRepositoryAdministration();
                    ComputerConnection.DatabaseName = engine.Settings.DatabaseName;
                    // Goes through the setter, so a different name returned by the engine raises a
                    // change.
                    RepositoryName = engine.Settings.RepositoryName;
                }
            }
		}

		/// <summary>
		/// Get a Parameters object instance for an act component element in configuration file.
		/// </summary>
		/// <param name="ndComponent"></param>
		/// <param name="basePath"></param>
		/// <returns></returns>
		public static ParameterSerializer GetParameterSerializer(XmlNode ndComponent, string basePath)
		{
                if (ndComponent == null)
                    throw new ArgumentNullException("ndComponent");

                if (basePath == null)
                    throw new ArgumentNullException("basePath");

				// A connection child marks the older layout, which MigrateFromDSP1_5 reads field
				// by field.
				if (ndComponent.SelectSingleNode("connection") != null)
				{
					return new ParameterSerializer(ndComponent, basePath);
				}
				else
				{
					var doc = new XmlDocument();
					// The component's children are wrapped in a ParameterSerializer root so
					// XmlSerializer can map them onto this class's public properties.
					var sParams = "<?xml version=\"1.0\" encoding=\"utf-8\"?><ParameterSerializer xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">";
					// Rewrites the older ClassifierMode name Precise to Large and capitalised
					// booleans to the lower-case form XmlSerializer accepts; the replacement runs
					// over the whole inner XML text, so any other value containing these words
					// changes too.
					sParams += ndComponent.InnerXml.Replace("Precise", "Large").Replace("True", "true").Replace("False", "false");
					sParams += "</ParameterSerializer>";
					doc.LoadXml(sParams);

					// replace , by . in Threshold
					foreach (XmlNode thresh in doc.SelectNodes("//Threshold"))
					{
						// XmlSerializer reads numbers in invariant culture, so a comma decimal
						// such as 0,75 becomes 0.75.
						thresh.InnerText = thresh.InnerText.Replace(",", ".");
					}
					// replace , by . in Distance
					foreach (XmlNode thresh in doc.SelectNodes("//Distance"))
					{
						thresh.InnerText = thresh.InnerText.Replace(",", ".");
					}


					var xmlStream = new MemoryStream();
					doc.Save(xmlStream);
					// Rewinds the stream so deserialization reads from the start of what Save
					// wrote.
					xmlStream.Position = 0;

					var xmlSerializer = new XmlSerializer(typeof(ParameterSerializer));
					var parameterSerializer = (ParameterSerializer)xmlSerializer.Deserialize(xmlStream);
					string s = ((XmlElement)ndComponent).GetAttribute("name");
					// The component's name attribute becomes the module name, from which the file
					// names and a default result field follow.
					parameterSerializer.Initialize(s, basePath);
					return parameterSerializer;
				}
		}

		/// <summary>
		/// Copy all parameters to the new instance.
		/// </summary>
		/// <param name="parameterSerializer"></param>
		public void CopyTo(ParameterSerializer parameterSerializer)
		{
			// The base path is recovered from this instance's class-names file so the target gets
			// the same file locations.
			string basePath = Path.GetDirectoryName(ClassNamesFileName);
			// Initialize runs first so the target has its module name, file paths and handlers
			// before values are assigned; it may also look up the database name through the
			// engine.
			parameterSerializer.Initialize(ModuleName, basePath);
			parameterSerializer.ClassFilterField = ClassFilterField;
			parameterSerializer.ClassifierMode = ClassifierMode;
			parameterSerializer.IgnoreRegularExpression = IgnoreRegularExpression;
			parameterSerializer.IgnoreRegularExpressionTestString = IgnoreRegularExpressionTestString;
			parameterSerializer.ClassifyUnknownsOnly = ClassifyUnknownsOnly;
			// Assigning through the setters makes the target raise its own change events; an empty
			// computer name is skipped by that setter.
			parameterSerializer.ComputerName = ComputerName;
            // Instance and database names are written directly to the connection, without events.
            parameterSerializer.ComputerConnection.InstanceName = computerConnection.InstanceName;
		    parameterSerializer.ComputerConnection.DatabaseName = computerConnection.DatabaseName;
			parameterSerializer.CurrentClassTreeRoot = CurrentClassTreeRoot;
			parameterSerializer.IsTrainable = IsTrainable;
			// The getter decrypts, and the target's setter encrypts again.
			parameterSerializer.LoginPassword = LoginPassword;
			parameterSerializer.LoginUser = LoginUser;
			parameterSerializer.OcrQualityThreshold = OcrQualityThreshold;
			parameterSerializer.PoorOcrQualityClassName = PoorOcrQualityClassName;
			parameterSerializer.RepositoryName = RepositoryName;
			parameterSerializer.ResultField = ResultField;
			parameterSerializer.SetDocumentType = SetDocumentType;
			parameterSerializer.StopReadingAfterPage = StopReadingAfterPage;
			parameterSerializer.TextTransformationPairs = new List<TextTransformationPair>();
			// UseTextTransformations is set before the copied pairs are assigned, so the target's
			// pairs setter raises its events when the feature is on.
			parameterSerializer.UseTextTransformations = UseTextTransformations;
			var newTextTransformations = new List<TextTransformationPair>();
			// The source pairs come from the getter, which builds them from this instance's
			// string-array form.
			foreach (TextTransformationPair tt in TextTransformationPairs)
			{
			    var ttp = new TextTransformationPair(tt.Search, tt.Replace);
			    newTextTransformations.Add(ttp);
			}
		    parameterSerializer.TextTransformationPairs = newTextTransformations;
			// Reading TextTransformations rebuilds the target's string-array form from the new
			// pairs, so a later read of its TextTransformationPairs returns them instead of an
			// empty list; this only happens while UseTextTransformations is on.
			var list = parameterSerializer.TextTransformations;
			Thresholds.CopyTo(parameterSerializer.Thresholds);
			// After the values are copied, OnThresholdsChanged is raised, and the target's handler
			// turns it into a ThresholdsChanged event.
			parameterSerializer.Thresholds.OnThresholdsChanged();
			parameterSerializer.TrainingAnalyzeMode = TrainingAnalyzeMode;
			parameterSerializer.Tuned = Tuned;
			parameterSerializer.CostFactor = CostFactor;
			parameterSerializer.ClassFilter = ClassFilter;
		}

        /// <summary>
        /// Set repository for cloned copies of the Classifier-Component
        /// </summary>
        /// <param name="computerConnection"></param>
        /// <param name="repositoryName"></param>
        public void SetRepository(ServerConnection computerConnection, string repositoryName)
        {
            // The incoming password is taken as plain text and must not be null; it is encrypted
            // before it is compared with the stored one.
            string pw = computerConnection.LoginPassword.Length == 0 ?
                "" : Cryptography.Encrypt(computerConnection.LoginPassword);

            // An update happens only when at least one connection value or the repository name
            // differs.
            if (this.computerConnection.LoginPassword != pw ||
                this.computerConnection.ComputerName != computerConnection.ComputerName ||
                this.computerConnection.InstanceName != computerConnection.InstanceName ||
                this.computerConnection.LoginUser != computerConnection.LoginUser ||
                this.computerConnection.RepositoryMode != computerConnection.RepositoryMode ||
                this.computerConnection.DatabaseName != computerConnection.DatabaseName ||
                this.repositoryName != repositoryName)
            {
                // Fields are assigned directly, bypassing the setters, so one ParameterChanged and
                // one PropertyChanged named "Repository" cover the whole change; an empty computer
                // name is accepted here.
                this.computerConnection.LoginPassword = pw;
                this.computerConnection.ComputerName = computerConnection.ComputerName;
                this.computerConnection.InstanceName = computerConnection.InstanceName;
                this.computerConnection.LoginUser = computerConnection.LoginUser;
                this.computerConnection.RepositoryMode = computerConnection.RepositoryMode;
                this.computerConnection.DatabaseName = computerConnection.DatabaseName;
                this.repositoryName = repositoryName;
                parameterEventArgs.EngineParameterChanged = true;
                OnParameterChanged();
                OnPropertyChanged("Repository");
            }
        }

        /// <summary>
        /// Also called by the CurrentClassTreeRoot setter; sets the ClassTreeChanged flag and
        /// raises both events.
        /// </summary>
        public void OnClassTreeChanged()
        {
            parameterEventArgs.ClassTreeChanged = true;
            OnParameterChanged();
            OnPropertyChanged("ClassTreeChanged");
        }

        /// <summary>
        /// Reads the older element layout: the name attribute, then separate connection elements or
        /// a connection string, then each parameter by element name, with a missing element read as
        /// an empty string.
        /// </summary>
        public void MigrateFromDSP1_5(XmlNode xmlNodeParameters, string basePath)
        {
            moduleName = xmlNodeParameters.Attributes.GetNamedItem("name").InnerText;

            string value = GetString(xmlNodeParameters, "connection");
            if (value == "")
            {
                // populate locally without connection string
                ComputerName = GetString(xmlNodeParameters, "ComputerName");
                RepositoryName = GetString(xmlNodeParameters, "RepositoryName");
                LoginUser = GetString(xmlNodeParameters, "LoginUser");
                LoginPassword = GetString(xmlNodeParameters, "LoginPassword");
            }
            else
            {
                // extract connection parameters from connection string
                MigrateConnectionString(value);
            }

            string resultField = GetString(xmlNodeParameters, "ResultField");
            if (resultField == string.Empty)
            {
                // Without a ResultField element, the module name with invalid characters removed
                // is used.
                ResultField = DrabeTix.Act.Engine.ClassNames.IgnoreInvalidCharacters(moduleName);
            }
            else
            {
                ResultField = resultField;
            }

            ClassFilterField = GetString(xmlNodeParameters, "ClassFilterField");

            value = GetString(xmlNodeParameters, "StopReadingAfterPage");
            // int.Parse is not guarded, so non-numeric text throws, unlike SetDocumentType,
            // ClassifyUnknownsOnly and ClassifierMode below, whose parse errors are only traced.
            if (value != "") StopReadingAfterPage = int.Parse(value);

            if (thresholds != null)
            {
                XmlNode threshold = xmlNodeParameters.SelectSingleNode("Thresholds");
                if (threshold != null)
                {
                    // Threshold values are loaded from the Thresholds element, then a change
                    // notice is raised.
                    thresholds.DeSerializeFromXml(threshold);
                    thresholds.OnThresholdsChanged();
                }
            }

            value = GetString(xmlNodeParameters, "SetDocumentType");
            if (value != "")
            {
                try
                {
                    // Enum.Parse matches names case-sensitively; on failure the error is traced
                    // and the previous value stays.
                    SetDocumentType = (SetDocumentType)Enum.Parse(typeof(SetDocumentType), value);
                }
                catch (Exception ex)
                {
                    TraceManager.GetTracer(GetType()).WriteError("Couldn't parse " + value + " as SetDocumentType", ex);
                }
            }

            value = GetString(xmlNodeParameters, "ClassifyUnknownsOnly");
            if (value != "")
            {
                try
                {
                    ClassifyUnknownsOnly = bool.Parse(value);
                }
                catch (Exception ex)
                {
                    TraceManager.GetTracer(GetType()).WriteError("Couldn't parse " + value + " as bool", ex);
                }
            }

            value = GetString(xmlNodeParameters, "ClassifierMode");
            if (value != "")
            {
                // Precise is mapped to Large, as in GetParameterSerializer.
                if (value == "Precise")
                    value = "Large";
                try
                {
                    ClassifierMode = (ClassifierMode)Enum.Parse(typeof(ClassifierMode), value);
                }
                catch (Exception ex)
                {
                    TraceManager.GetTracer(GetType()).WriteError("Couldn't parse " + value + " as ClassifierMode", ex);
                }
            }

            value = GetString(xmlNodeParameters, "Tuned");
            // Written to the field directly, so loading Tuned raises no event; text that is not a
            // bool throws.
            if (value != "") tuned = bool.Parse(value);

            value = GetString(xmlNodeParameters, "IgnoreRegularExpression");
            IgnoreRegularExpression = value;

            // With an empty base path the file names stay empty, and the ClassNames property then
            // returns null.
            if (basePath != "")
            {
                classNamesFileName = Path.Combine(basePath, moduleName + "Classes.txt");
                cacheFileName = Path.Combine(basePath, moduleName + ".bin");
            }

            XmlNode textTransformations = xmlNodeParameters.SelectSingleNode("TextTransformations");
            if (textTransformations != null)
            {
                // A TextTransformations element turns the feature on even when it holds no pairs.
                UseTextTransformations = true;
                this.textTransformations = new List<string[]>();

                foreach (XmlNode xmlPair in textTransformations.SelectNodes("Pair"))
                {
                    XmlNode xmlSearch = xmlPair.SelectSingleNode("Search");
                    // A Pair without Search is skipped; a missing Replace becomes an empty string.
                    if (xmlSearch != null)
                    {
                        string search = xmlSearch.InnerText;
                        string replace = "";
                        XmlNode xmlReplace = xmlPair.SelectSingleNode("Replace");
                        if (xmlReplace != null)
                        {
                            replace = xmlReplace.InnerText;
                        }
                        this.textTransformations.Add(new string[] { search, replace });
                    }
                }
            }
            else
            {
                UseTextTransformations = false;
            }
        }

        /// <summary>
        /// Hands the pending flags to subscribers, then replaces them, so each event carries only
        /// the flags set since the previous call; for example, a ResultField change carries
        /// EngineParameterChanged, and a following CostFactor change carries no flag.
        /// </summary>
        protected virtual void OnParameterChanged()
        {
            if (ParameterChanged != null)
            {
                ParameterChanged(this, parameterEventArgs);
            }
            parameterEventArgs = new ParameterEventArgs();
        }

        private void thresholds_SelectedClassEvent(object sender, EventArgs e)
        {
            // A selected-class notice from the thresholds raises only ParameterChanged, with the
            // ThresholdsResultSelected flag.
            parameterEventArgs.ThresholdsResultSelected = true;
            OnParameterChanged();
        }

        private void thresholds_ThresholdsChangedEvent(object sender, EventArgs e)
        {
            parameterEventArgs.ThresholdsChanged = true;
            OnParameterChanged();
            OnPropertyChanged("Thresholds");
        }

        private void iClassNames_ClassNamesChanged(object sender, EventArgs e)
        {
            parameterEventArgs.ClassNamesChanged = true;
            OnParameterChanged();
            OnPropertyChanged("ClassNames");
        }

        private void MigrateConnectionString(string connectionString)
        {
            // Each ;-separated part is split on '=' and matched by exact, case-sensitive key; only
            // the text between the first and second '=' is used as the value.
            string[] splitted = connectionString.Split(new char[] { ';' });
            foreach (string part in splitted)
            {
                string[] s = part.Split(new char[] { '=' });
                if (s[0] == "Initial Catalog")
                {
                    // For "Data Source=srv\ART;Initial Catalog=ACT$Main;UID=u;PWD=p", the ACT$ and
                    // \ART parts are removed, giving repository Main and computer srv, with user u
                    // and password p.
                    RepositoryName = s[1].Replace("ACT$", "");
                }
                if (s[0] == "Data Source")
                {
                    ComputerName = s[1].Replace("\\ART", "");
                }
                if (s[0] == "UID")
                {
                    LoginUser = s[1];
                }
                if (s[0] == "PWD")
                {
                    LoginPassword = s[1];
                }
            }
        }

        private string GetString(XmlNode xmlNodeParameters, string parameterName)
        {
            XmlNode xmlNode = xmlNodeParameters.SelectSingleNode(parameterName);
            // A missing element and an empty one both read as an empty string.
            if (xmlNode == null) return "";
            return xmlNode.InnerText;
        }

        private void SetString(XmlNode xmlNodeParameters, string parameterName, string parameterValue)
        {
            XmlNode xmlNode = xmlNodeParameters.SelectSingleNode(parameterName);
            if (xmlNode == null)
            {
                // Creates the child element when it is missing, then sets its text.
                xmlNode = xmlNodeParameters.OwnerDocument.CreateElement(parameterName);
                xmlNodeParameters.AppendChild(xmlNode);
            }
            xmlNode.InnerText = parameterValue;
        }

        private void OnPropertyChanged(string info)
        {
            // PropertyChanged is raised only when ParameterChanged also has a subscriber.
            if (ParameterChanged != null && PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

	}
}
