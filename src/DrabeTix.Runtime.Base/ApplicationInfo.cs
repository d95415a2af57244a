namespace DrabeTix.Runtime.Base
{
	/// <summary>
	/// Beschreibt Eigenschafte einer (VIM-/Modus-)Anwendung
	/// </summary>
	public class ApplicationInfo
	{
		/// <summary>
		/// Name, version and label are fixed at construction; only the document count and the type
		/// can change later.
		/// </summary>
		string name, version, label;
		/// <summary>
		/// Set only by the cloud campaign constructor; they stay null when the VIM/BOB constructor
		/// is used.
		/// </summary>
		string profile, scenario;
		int count;
		ApplicationType type;

		/// <summary> Konstruktor VIM und BOB </summary>
		/// <param name="name">Anwendungsname</param>
		/// <param name="version">Versionsname</param>
		/// <param name="label">Anzeigetext</param>
		/// <param name="count">Anzahl der Quelldokumente</param>
		/// <param name="type">Anwendungstyp</param>
		public ApplicationInfo(string name, string version, string label, int count, ApplicationType type)
		{
			this.name = name;
			this.version = version;
			this.label = label;
			this.count = count;
			this.type = type;
		}

		/// <summary> Konstruktor Cloud-Kampagne </summary>
		/// <param name="profile">Profil-ID</param>
		/// <param name="scenario">Szenario-ID</param>
		/// <param name="name">Anwendungsname</param>
		/// <param name="version">Versionsname</param>
		/// <param name="label">Anzeigetext</param>
		/// <param name="count">Anzahl der Quelldokumente</param>
		/// <param name="type">Anwendungstyp</param>
		public ApplicationInfo(string profile, string scenario, string name, string version, string label, int count, ApplicationType type)
		{
			this.profile = profile;
			this.scenario = scenario;
			this.name = name;
			this.version = version;
			this.label = label;
			this.count = count;
			this.type = type;
		}

		/// <summary> Anwendungsname </summary>
		public string ApplicationName
		{
			get { return name; }
		}

		/// <summary> Versionsname </summary>
		public string ApplicationVersion
		{
			get { return version; }
		}

		/// <summary> Anzeigetext </summary>
		public string ApplicationLabel
		{
			get { return label; }
		}

		/// <summary> Profil-ID </summary>
		public string ProfileID
		{
			get { return profile; }
		}

		/// <summary> Szenario-ID </summary>
		public string ScenarioID
		{
			get { return scenario; }
		}

		/// <summary> Anzahl der Quelldokumente </summary>
		public int ApplicationDocCount
		{
			get { return this.count; }
			set { this.count = value; }
		}

		/// <summary> Anwendungstyp </summary>
		public ApplicationType ApplicationType
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary> Anzeigetext </summary>
		public override string ToString()
		{
			// Example: label "Invoices" and version "2" give "Invoices (2)". A null label or
			// version becomes an empty part.
			return label + " (" + version + ")";
		}
	}

}
