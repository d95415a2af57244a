using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using DrabeTix.Art.Engine.Interface;
using DrabeTix.Art.Repository;
using DrabeTix.Data.Xml.Schema.Design;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Collections;

namespace DrabeTix.Art.Engine
{
	/// <summary>
	/// Only the instances created in the constructor are subscribed. A list or UseMultiSamples
	/// assigned later does not forward its change notices.
	/// </summary>
	public class ArtEngineSettings : INotifyPropertyChanged
	{

		#region fields
		#region connection
		string computerName = string.Empty;
		string repositoryName = string.Empty;
		string loginUser = string.Empty;
		string loginPassword = string.Empty;
		string databaseName = string.Empty;
		#endregion

		#region confidence
		/// <summary>
		/// Fields with a confidence below this value are skipped.
		/// </summary>
		int confidence_threshold = 75;
		#endregion
		#region pinned fields
		NotifyList<PinnedField> pinnedFields = new NotifyList<PinnedField> ();
		#endregion

		#region document parameters
		bool useDocumentType;
		#endregion

		#region art field settings
		NotifyList<ArtFieldSetting> artFieldSettings = new NotifyList<ArtFieldSetting> ();
		#endregion

		#region IEE processing
		IEEProcessDegree ieeProcessDegree = DrabeTix.Art.Engine.IEEProcessDegree.Postprocess;
		#endregion

		#region Multi samples
		UseMultiSamples useMultiSamples = new UseMultiSamples ();
		#endregion
		#endregion

		#region events
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		#endregion


		#region constructors
		public ArtEngineSettings()
		{
			pinnedFields.Changed += new EventHandler<ListChangedEventArgs<PinnedField>>(pinnedFields_Changed);
			artFieldSettings.Changed += new EventHandler<ListChangedEventArgs<ArtFieldSetting>>(artFieldSettings_Changed);
			useMultiSamples.PropertyChanged += new PropertyChangedEventHandler(useMultiSamples_PropertyChanged);
		}
		#endregion

		#region properties
		#region confidence
		/// <summary>
		/// If the confidence is less than the confidence threshold this field is skipped.
		/// </summary>
		/// <value>The confidence threshold.</value>
		public int ConfidenceThreshold
		{
			get
			{
				return confidence_threshold;
			}
			set
			{
				if (value != confidence_threshold)
				{
					confidence_threshold = value;
					NotifyPropertyChanged ("ConfidenceThreshold");
				}
			}
		}
		#endregion

		#region connection
		/// <summary>
		/// Gets or sets the name of the computer.
		/// </summary>
		/// <value>The name of the computer.</value>
		public string ComputerName
		{
			get
			{
				return computerName;
			}
			set
			{
				// Null is rejected. Empty is allowed but makes IsEmpty true.
				if (value == null)
				{
					throw new System.ArgumentNullException ("ComputerName");
				}
				if (computerName != value)
				{
					computerName = value;
					NotifyPropertyChanged ("ComputerName");
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the repository.
		/// </summary>
		/// <value>The name of the repository.</value>
		public string RepositoryName
		{
			get
			{
				return repositoryName;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException ("RepositoryName");
				}
				if (repositoryName != value)
				{
					repositoryName = value;
					NotifyPropertyChanged ("RepositoryName");
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the database. Database can be specified for
		/// a standalone database. Other connections use the repository.
		/// </summary>
		/// <value>The name of the database.</value>
		public string DatabaseName
		{
			get
			{
				return databaseName;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException ("DatabaseName");
				}
				if (databaseName != value)
				{
					databaseName = value;
					NotifyPropertyChanged ("DatabaseName");
				}
			}
		}

		/// <summary>
		/// Gets or sets the login user name.
		/// </summary>
		/// <value>The login user.</value>
		public string LoginUser
		{
			get
			{
				return loginUser;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException ("LoginUser");
				}
				if (loginUser != value)
				{
					loginUser = value;
					NotifyPropertyChanged ("LoginUser");
				}
			}
		}
		
		/// <summary>
		/// After Initialize this holds the encrypted form. Use GetDecryptedPassword and
		/// SetEncryptedPassword to read and store plain text.
		/// </summary>
		public string LoginPassword
		{
			get
			{
				return loginPassword;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException ("LoginPassword");
				}
				if (loginPassword != value)
				{
					loginPassword = value;
					NotifyPropertyChanged ("LoginPassword");
				}
			}
		}
		#endregion

		#region field settings
		/// <summary>
		/// List of fields on which the DCDs are trained.
		/// </summary>
		public NotifyList<ArtFieldSetting> ArtFieldSettings
		{
			// Every read moves all pinned fields into this list and empties PinnedFields, raising
			// change notices, so a read can modify both lists.
			get
			{
				// migrate for existing settings
				MigratePinnedFieldsToArtSettings ();
				return artFieldSettings;
			}
			set
			{
				// This is a reference comparison, so assigning the same list instance raises no
				// notice.
				if(!object.ReferenceEquals(artFieldSettings, value))
				{
					artFieldSettings = value;
					NotifyPropertyChanged ("ArtFieldSettings");
				}
			}
		}
		#endregion

		#region pinned fields

		/// <summary>
		/// Sets the pinned fields.
		/// </summary>
		public NotifyList<PinnedField> PinnedFields
		{
			get
			{
				return pinnedFields;
			}
			set
			{
				if (pinnedFields != value)
				{
					pinnedFields = value;
					NotifyPropertyChanged ("PinnedFields");
				}
			}
		}

		#endregion

		#region Use multi samples

		/// <summary>
		/// Defines multi sample usage for extracting.
		/// The more samples used, the more exact is the extraction,
		/// but the speed decreases.
		/// </summary>
		public UseMultiSamples UseMultiSamples
		{
			get { return useMultiSamples; }

			set
			{
				// Unlike most setters here, this raises no PropertyChanged and does not subscribe
				// to the new instance.
				useMultiSamples = value;
			}
		}

		#endregion

		#region IEE processing

		public IEEProcessDegree IEEProcessDegree
		{
			get { return ieeProcessDegree; }
			set { ieeProcessDegree = value; }
		}


		#endregion

		#region document parameters

		public bool UseDocumentType
		{
			get { return useDocumentType; }
			set
			{
				if (useDocumentType != value)
				{
					useDocumentType = value;
					NotifyPropertyChanged ("UseDocumentType");
				}
			}
		}
		#endregion

		#region helper Properties
		/// <summary>
		/// Gets a value indicating whether this instance lacks logically valid settings.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is empty; otherwise, <c>false</c>.
		/// </value>
		[XmlIgnore]
		public bool IsEmpty
		{
			get
			{
				// The settings are usable when a computer name is present and at least one of
				// repository or database name is present.
				return ((computerName == string.Empty) ||
					((repositoryName == string.Empty) && (DatabaseName == string.Empty)));
			}
		}

		[XmlIgnore]
		public int MaxUsedSamplesCount
		{
			get { return useMultiSamples.MaxUsedSamplesCount; }
			set { useMultiSamples.MaxUsedSamplesCount = value; }
		}

		#endregion
		#endregion

		void artFieldSettings_Changed (object sender, ListChangedEventArgs<ArtFieldSetting> e)
		{
			NotifyPropertyChanged (e.PropertyName);
		}

		void useMultiSamples_PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged (e.PropertyName);
		}

		private void pinnedFields_Changed (object sender, ListChangedEventArgs<PinnedField> e)
		{
			NotifyPropertyChanged (e.PropertyName);
		}

		/// <summary>
		/// Initialize settings on first load (after new install).
		/// </summary>
		public void Initialize ()
		{
			// Older settings holding only a repository name get the real database and repository
			// names by connecting to the server. This needs the server to be reachable.
			if (string.IsNullOrEmpty (DatabaseName) && !string.IsNullOrEmpty (RepositoryName)) // loaded standard settings, that still use repository names
			{
				EngineV3 eng = new EngineV3 ();
				eng.Settings.ComputerName = InvertedIndexHelper.GetComputerName (ComputerName);
				eng.Settings.InstanceName = InvertedIndexHelper.GetInstanceName (ComputerName);
				eng.Settings.LoginUser = LoginUser;
				eng.Settings.LoginPassword = LoginPassword;
				eng.Settings.RepositoryMode = RepositoryMode.ART;
				eng.Settings.RepositoryName = RepositoryName;

				//Connect to database in order to retrieve real database and repository names
				eng.GetRepositoryAdministration ();
				DatabaseName = eng.Settings.DatabaseName;
				RepositoryName = eng.Settings.RepositoryName;	
			}

			// Upgrade logic to encrypt passwords
			if (LoginPassword.Length < 20)
			{
				// A stored password shorter than 20 characters is taken as plain text and
				// encrypted in place. An empty password stays empty.
				SetEncryptedPassword (LoginPassword);
			}
		}

		/// <summary>
		/// Gets the repository settings from this settings.
		/// </summary>
		/// <returns></returns>
		public DrabeTix.Art.Repository.Settings ToRepoSettings ()
		{
			DrabeTix.Art.Repository.Settings settings = new DrabeTix.Art.Repository.Settings ();
			InvertedIndexHelper.FillWithComputerName (computerName, settings);
			settings.RepositoryName = repositoryName;
			settings.RepositoryMode = RepositoryMode.ART;
			settings.DatabaseName = databaseName;
			settings.LoginUser = loginUser;
			// The password is passed in its stored form, not decrypted.
			settings.LoginPassword = loginPassword;
			return settings;
		}

		public string GetDecryptedPassword ()
		{
			string password = "";
			if (!string.IsNullOrEmpty (LoginPassword))
			{
				try
				{
					// A value that fails to decrypt yields an empty string, never the stored text.
					password = Cryptography.Decrypt (LoginPassword);
				}
				catch //It is not encrypted password, but old password from old installation
				{
					password = "";
				}
			}
			return password;
		}

		public void SetEncryptedPassword (string password)
		{
			// Null or empty is stored as an empty string and is not encrypted.
			LoginPassword = string.IsNullOrEmpty (password) ? "" : Cryptography.Encrypt (password);
		}

		private void MigratePinnedFieldsToArtSettings ()
		{
			// Each pass moves the head of the list and removes it, so the loop ends. Fields match
			// on BindedField.Path, and the first match wins.
			while (PinnedFields.Count > 0)
			{
				PinnedField pinField = PinnedFields [0];
				ArtFieldSetting artField = null;

				for (int i = 0; i < artFieldSettings.Count; i++)
				{
					if (artFieldSettings [i].BindedField.Path == pinField.BindedField.Path)
					{
						artField = artFieldSettings [i];
						break;
					}
				}
				if (artField == null)
				{
					artField = new ArtFieldSetting ()
					{
						 BindedField = pinField.BindedField.Clone() as SchemaProxy,
						FieldSetting = new DrabeTix.Art.Engine.Interface.FieldSetting ()
					};
					artFieldSettings.Add (artField);
				}
				artField.FieldSetting.IsPinned = true;
				PinnedFields.RemoveAt (0);
			}
		}

		protected void NotifyPropertyChanged (string info)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged (this, new PropertyChangedEventArgs (info));
			}
		}

	}
}
