using System;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// Defines the serializable properties of an operation.
	/// </summary>
	[Serializable]
	public class OperationType : ICloneable
	{
		public OperationType()
		{
		}

		/// <summary>
		/// XmlSerializer does create the object through the default constructor, so this
		/// initializer supplies a generated name when the XML omits one.
		/// </summary>
		string name=Guid.NewGuid().ToString(); // to allow automatic generation, when deserialized without name, because xml serializer does not call the default constructor, therefore the name won't be assigned a valid guid when user doesn't specify a name
		string description=string.Empty;
		/// <summary>
		/// Every new instance gets its own GUID; an XML Guid attribute overwrites it.
		/// </summary>
		Guid guid=Guid.NewGuid();
		string serviceType=string.Empty;
		string initString=string.Empty;
		TimeSpan timeout=TimeSpan.Zero;
		int priority;
		string loadManagerUrl=string.Empty;
		bool claimProcessor;
		/// <summary>
		/// Excluded from binary serialization, and XmlIgnore keeps it out of XML.
		/// </summary>
		[NonSerialized]
		object context;
		string systemXml=string.Empty;

		[System.Xml.Serialization.XmlAttribute]
		public string Name
		{
			get{return name;}
			set{name=value;}
		}

		[System.Xml.Serialization.XmlAttribute]
		public string Description
		{
			get{return description;}
			set{description=value;}
		}

		/// <summary>
		/// Gets or sets the genuine GUID of the operation type.
		/// </summary>
		/// <remarks>
		/// The GUID must be unique for each set of operation type properties, such as ServiceType, Timeout etc. If any property changed, this GUID should be changed too.
		/// To identify the correct set of operation type properties cluster applications will use the GUID. Only if the running cluster application holds an operation type properties set
		/// which is unique by its GUID the requested operation can be operated. Otherwise the whole cluster has to be updated.
		/// </remarks>
		[System.Xml.Serialization.XmlAttribute]
		public Guid Guid
		{
			get{return guid;}
			set{guid=value;}
		}

		[System.Xml.Serialization.XmlAttribute]
		public string ServiceType
		{
			get{return serviceType;}
			set{serviceType=value;}
		}

		[System.Xml.Serialization.XmlAttribute]
		public string InitString
		{
			get{return initString;}
			set{initString=value;}
		}

		/// <summary>
		/// Written to XML only through TimeoutSeconds, because XmlSerializer cannot serialize
		/// TimeSpan; 90 seconds is stored as "90".
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public TimeSpan Timeout
		{
			get{return timeout;}
			set{timeout=value;}
		}

		[System.Xml.Serialization.XmlAttribute]
		public double TimeoutSeconds
		{
			get{return timeout.TotalSeconds;}
			set{timeout=TimeSpan.FromSeconds(value);}
		}

		[System.Xml.Serialization.XmlAttribute]
		public int Priority
		{
			get{return priority;}
			set{priority=value;}
		}

		[System.Xml.Serialization.XmlIgnore]
		public string LoadManagerUrl
		{
			get{return loadManagerUrl;}
			set{loadManagerUrl=value;}
		}

		[System.Xml.Serialization.XmlAttribute]
		public bool ClaimProcessor
		{
			get{return claimProcessor;}
			set{claimProcessor=value;}
		}

		[System.Xml.Serialization.XmlElement]
		public string SystemXml
		{
			get{return systemXml;}
			set{systemXml=value;}
		}

		/// <summary>
		/// Returns a string representation of the operation type properties.
		/// </summary>
		public override string ToString()
		{
			string s="Operation type:\r\n";

			// Properties without a getter value print empty, because string.Format turns null into
			// an empty string.
			foreach(System.Reflection.PropertyInfo pi in this.GetType().GetProperties())
			{
				s+=string.Format("  {0}=\"{1}\"\r\n",pi.Name,pi.GetValue(this,null));
			}
			return s;
		}

		#region ICloneable Members

		public object Clone()
		{
			return this.MemberwiseClone();
		}

		/// <summary>
		/// A new GUID tells cluster applications that this set of properties has changed.
		/// </summary>
		public void Release()
		{
			this.guid=Guid.NewGuid();
		}

		#endregion

		#region extras

		/// <summary>
		/// Not serialized. Can hold a user defined object which is ignored on serialization.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public object Context
		{
			get{return context;}
			set{context=value;}
		}

		/// <summary>
		/// Gets a directory based on the InitString of the operationtype. Supports extraction operationtypes.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public string RootDirectory
		{
			get
			{
				if(InitString==string.Empty)
					return string.Empty;

				string[] tokens;
				switch(ServiceType)
				{
					case "DrabeTix.Cluster.Extraction.Classify":
					case "DrabeTix.Cluster.ExtractionPlus.Extractor":
						tokens=InitString.Split(';');
						// The directory is taken from the first ';'-separated token; an InitString
						// of "C:\p\a.ini;x" gives "C:\p".
						return System.IO.Path.GetDirectoryName(tokens[0]);
					case "DrabeTix.Cluster.ExtractionPlus.ScriptingIC4S":
						System.Collections.Specialized.StringDictionary sd=new System.Collections.Specialized.StringDictionary();
						tokens=InitString.Split(';');
						foreach(string token in tokens)
						{
							// Only "key=value" tokens are used; tokens with no '=' or with more
							// than one are skipped.
							string[] e=token.Split('=');
							if(e.Length==2)
								sd[e[0].Trim()]=e[1].Trim();
						}
						// The check is on ExtractionProfile but the directory comes from
						// ScriptingProject; if that key is absent, GetDirectoryName receives null
						// and returns null.
						if(sd["ExtractionProfile"]!=null)
							return System.IO.Path.GetDirectoryName(sd["ScriptingProject"]);
						break;
				}

				return string.Empty;
			}
		}

		#endregion
	}
}
