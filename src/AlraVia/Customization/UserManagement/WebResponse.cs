/*
 * Parses the flat key/value string arrays returned by the user management service into property
 * tables, and builds principals and domains on them. WebResponse keeps one entry per key and turns
 * repeated keys into string arrays. It reads from a shared array at a ref index and leaves the
 * index at the next record, so callers can read several records from one array in a loop.
 * Principal adds typed getters, name matching and import through the directory's service. Domain
 * caches the principals of each object type and loads them from the service the first time a type
 * is asked for.
 */
using System;
using System.Collections;
using AlraVia.Cafe;
using AlraVia.Cafe.Exceptions;

namespace AlraVia.Customization.UserManagement
{
	/// <summary>
	/// represents the response from the user management service
	/// </summary>
	public class WebResponse
	{
		/// <summary>
		/// Maps each key to a single string or, for a repeated key, to a string array.
		/// </summary>
		private Hashtable  properties = new Hashtable ();

		/// <summary>
		/// constructor processes the answer (string array of key/value pairs) 
		/// of the user management returned in response soap request
		/// </summary>
		/// <param name="webResponse">string array of key value pairs</param>
		public WebResponse(string[] webResponse, ref int index)
		{
			ProcessWebResponse(webResponse, ref index);
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="cpy"></param>
		public WebResponse(WebResponse cpy)
		{
			foreach(DictionaryEntry propEntry in cpy.properties)
			{
				properties.Add(propEntry.Key , propEntry.Value);
			}
		}
		/// <summary>
		/// Parse response and set properies, search first for the clienteleProperty as respone begin
		/// </summary>
		/// <param name="webResponse">string array containing key/ value pairs</param>
		/// <param name="index">index start index in properties, out: index set behind answer</param>
		protected virtual void ProcessWebResponse(string[] webResponse, ref int index)
		{
			// An index at or past the end leaves the properties empty and the index unchanged.
			if (webResponse.Length <= index)
			{
				return;
			}
			// A record must start with a key beginning with clientele.
			if (webResponse[index].StartsWith(PropertyNames.clienteleProp))
			{
				try
				{
                    string key = "";
                    string val = "";
					int i = index;

					// Entries come in pairs: the key at an even offset and its value right after
					// it.
					key = webResponse[i];
					val = webResponse[i + 1];
					properties.Add(key , val);
					i = i + 2;
					// Stops at the next entry that starts with clientele, which begins the next
					// record. For example, starting at 0 with three pairs and another record at 6,
					// index ends at 6.
					for (; i < webResponse.Length && !webResponse[i].StartsWith(PropertyNames.clienteleProp); i = i + 2)
					{
						key = webResponse[i];
						val = webResponse[i + 1];
						// Goes through AddProperty so that a repeated key becomes multivalued.
						AddProperty(key, val);
					}
					index = i;
				}
				catch (Exception e)
				{
					throw new CafeException("Internal error: Illegal forma of Soap response, could parse key/value pairs", e, CafeExceptionOptions.None);
				}
			}
			else
			{
				throw new CafeException("Illegal WebResponse from user management, expected 'clientele=', got " + webResponse[index], CafeExceptionOptions.None);
			}
		}

		/// <summary>
		/// Add property to the propertyset
		/// </summary>
		/// <param name="key">property name</param>
		/// <param name="val">property value</param>
		protected void AddProperty(string key, string val)
		{
			// A key seen before keeps all its values rather than the last one.
			if (properties.Contains(key))
			{
				AddMultivalue(key, val);
			}
			else
			{
				properties.Add(key, val);
			}
		}
		/// <summary>
		/// Splits at the first '=' and throws CafeException when the string has none.
		/// </summary>
		private void SplitResponse(string responsevalue, ref string key, ref string val)
		{
			int i = responsevalue.IndexOf('=');
			if (i >= 0)
			{
				key = responsevalue.Substring(0, i);
				val = responsevalue.Substring(i + 1);
			}
			else
			{
				throw new CafeException("Could not parse we response, expected '=' in string " + responsevalue, CafeExceptionOptions.None);
			}
		}

		/// <summary>
		/// adds a value to the value list of key
		/// </summary>
		/// <param name="key">the key</param>
		/// <param name="val">value to be added</param>
		private void AddMultivalue(string key, string val)
		{
			// For example, a single "a" becomes { "a", "b" }, and a later "c" gives { "a", "b",
			// "c" } in a new array.
			Object o = properties[key];
			if (o is string)
			{
				string[] val3 = { o as string, val };
				properties[key] = val3;
			}
			else
			{
				string[] val2 = o as string[];
				string[] val3 = new string[val2.Length + 1];
				val2.CopyTo(val3,0);
				val3[val2.Length] = val;
				properties[key] = val3;
			}
		}

		/// <summary>
		/// returns the value for the given key
		/// </summary>
		/// <param name="propertyName">key</param>
		/// <returns>value</returns>
		public Object GetProperty(string propertyName)
		{
			// Returns a string or a string array, or null when the key is absent.
			if (properties.Contains(propertyName))
			{
				return properties[propertyName];
			}
			return null;
		}

		public void SetProperty(string propertyName, Object value)
		{
			if (properties.Contains(propertyName))
			{
				properties[propertyName] = value;
			}
			else
			{
				properties.Add(propertyName, value);
			}
		}

		/// <summary>
		/// Copy properties from cpy to cpy.properties
		/// </summary>
		/// <param name="cpy"></param>
		public void CopyAttributes(Principal cpy)
		{
			properties.Clear();
			foreach(DictionaryEntry item in cpy.properties)
			{
				properties.Add(item.Key  , item.Value);
			}
		}

		/// <summary>
		/// return the string representation of the propertykey name
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public string GetStringProperty(string name)
		{
			// Returns the empty string both for a missing key and for a multivalued key.
			if (properties.Contains(name) && properties[name] is string)
			{
				return properties[name] as string;
			}
			return string.Empty;
		}

		/// <summary>
		/// clears the properties
		/// </summary>
		protected void ClearProperties()
		{
			properties.Clear();
		}
	}

	/// <summary>
	/// The principal class, describes a user management subjekt based on the WebResponse
	/// </summary>
	public class Principal : WebResponse
	{
		/// <summary>
		/// Null after Logout, and then the members that use Directory throw NullReferenceException.
		/// </summary>
		private UserManagementDirectory directory;
		private long id = -1;

		/// <summary>
		/// Construvcts a principal by parsing the string array containing key/ value pairs,
		/// searches for clientele key beginning attribute list
		/// </summary>
		/// <param name="directory">reference to the directory</param>
		/// <param name="webResponse">string containing key/ value pairs of properties</param>
		/// <param name="index">index where properies start, out: index set behing all answer parameter</param>
		public Principal(UserManagementDirectory directory, string[] webResponse, ref int index) : base(webResponse, ref index)
		{
			this.directory = directory;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="cpy"></param>
		public Principal(Principal cpy) : base(cpy)
		{
			this.directory = cpy.directory;
		}

		public string Name
		{
			get
			{
				return GetStringProperty(PropertyNames.nameProp);
			}
		}
		public string DisplayName
		{
			get
			{
				return GetStringProperty(PropertyNames.displayNameProp);
			}
		}
		public string PrincipalTypeName
		{
			get
			{
				return GetStringProperty(PropertyNames.classProp);
			}
		}
		/// <summary>
		/// Looks up the resource named "Principal." followed by the type, and returns a fallback
		/// text when the lookup throws.
		/// </summary>
		public string DisplayNamePrincipalType
		{
			get
			{
				string principalType = GetStringProperty(PropertyNames.classProp);
				try
				{
					return IXUserManagement.GetString("Principal." + principalType);
				}
				catch
				{
					return "Unknown principal type : " + principalType;
				}
			}
		}
		public string Identifier
		{
			// Returns "-1" only when no id property exists. A multivalued id gives the empty
			// string.
			get
			{
				if (GetProperty(PropertyNames.idProp) != null)
				{
					return GetStringProperty(PropertyNames.idProp);
				}
				return "-1";
			}
			set
			{
				SetProperty(PropertyNames.idProp, value);
			}
		}
		/// <summary>
		/// Property returns the signed long id of this principal, which in some cases is initialized with -1
		/// </summary>
		public long Id
		{
			// Caches the parsed id. When the id is -1 the cache keeps missing, so Identifier is
			// parsed again on each read.
			get
			{
				if (id == -1)
				{
					id = Convert.ToInt64(this.Identifier);
				}
				return id;
			}
		}
		protected UserManagementDirectory Directory
		{
			get
			{
				return directory;
			}
		}
		internal AbstractUserMgmntService Service
		{
			get
			{
				return Directory.Service;
			}
		}
		public string Clientele
		{
			get
			{
				return GetProperty(PropertyNames.clienteleProp) as string;
			}
		}
		public string Domain
		{
			get
			{
				return GetProperty(PropertyNames.domainProp) as string;
			}
		}
		public bool IsGroup
		{
			get
			{
				return (PrincipalTypeName != null && PrincipalTypeName.Equals("ixGroup"));
			}
		}
		public bool IsUser
		{
			get
			{
				return (PrincipalTypeName != null && PrincipalTypeName.Equals("ixUser"));
			}
		}

		/// <summary>
		/// Only single-valued string properties can match. With opisContains the value may appear
		/// anywhere, otherwise it must be a prefix. Both comparisons are case-sensitive.
		/// </summary>
		private bool MatchProperty(string nameofProperty, bool opisContains, string value)
		{
			string valueToMatch = null;
			if (GetProperty(nameofProperty) != null && GetProperty(nameofProperty) is string)
			{
				valueToMatch = GetProperty(nameofProperty) as string;
			}
			if (valueToMatch != null)
			{
				if (opisContains)
				{
					int number = valueToMatch.IndexOf(value);
					if (number >= 0)
					{
						return true;
					}
				}
				else
				{
					return valueToMatch.StartsWith(value);
				}
			}
			return false;
		}

		/// <summary>
		/// Tries the name first and falls back to the display name.
		/// </summary>
		public bool NameMatches(bool opIsContains, string value)
		{
			bool rval = false;
			rval = MatchProperty(PropertyNames.nameProp, opIsContains, value);
			if (!rval)
			{
				rval = MatchProperty(PropertyNames.displayNameProp, opIsContains, value);
			}
			return rval;
		}

		/// <summary>
		/// Imports this principal in the user administraiton
		/// </summary>
		/// <returns>true when succeed</returns>
		public bool Import()
		{
			try
			{
				// The string form of long.MinValue as id sends the principal to the import step.
				// Any other id skips straight to registration in the domain.
				if (Identifier.Equals("-9223372036854775808"))
				{   // does not exists, import
					if (IsUser || IsGroup)
					{
						string[] sa = new string[0];
						if (IsUser)
						{
							sa = Service.ImportUser(Directory.AccessToken, Directory.Clientele, this.Domain, this.Name);
						}
						else
						{
							sa = Service.ImportGroup(Directory.AccessToken, Directory.Clientele, this.Domain, this.Name);
						}
						// The service's answer replaces all current properties and is parsed from
						// its start.
						int index = 0;
						this.ClearProperties();
						this.ProcessWebResponse(sa, ref index);
					}
					else
					{
						throw new CafeException("Could not import principal of type " + PrincipalTypeName);
					}
				}
				// Registers the principal in its domain's cache unless an entry with the same name
				// is already there.
				Domain d = this.Directory[this.Domain];
				if (d[this] == null)
				{
					d[this] = this;
				}
			}
			catch (System.Web.Services.Protocols.SoapException se)
			{
                throw new CafeException("NORDAZA User Management Services throw an Exeption", se, CafeExceptionOptions.None);
			}
			return true;
		}

		/// <summary>
		/// This property returns the object type info of this principal
		/// </summary>
		public UserManagementDirectory.ObjectTypeInfo ObjectTypeInfo
		{
			get
			{
				string principalClass = this.PrincipalTypeName;
				// Linear search by class name. Returns null when no object type matches.
				foreach (UserManagementDirectory.ObjectTypeInfo objInfo in Directory.ObjectTypes)
				{
					if (objInfo.ClassName.Equals(principalClass))
					{
						return objInfo;
					}

				}
				return null;
			}
		}

		public virtual void Logout()
		{
			this.directory = null;
		}

		public virtual string FullQualifiedName
		{
			get
			{
				// For example, clientele "c", domain "d", name "n" and display type "User" give
				// c\d\n(User).
				return this.Clientele + @"\" + this.Domain + @"\" + this.Name + @"(" + this.DisplayNamePrincipalType + @")";
			}
		}

		public virtual Principal[] Members
		{
			get
			{
				return Directory.GetMembers(this);
			}
		}
	}

	/// <summary>
	/// Domain class, describes a special kind of principal, domains are outside the objecttypemap of the user directory
	/// </summary>
	public class Domain : Principal
	{
		/// <summary>
		/// Maps each ObjectTypeInfo to a table of that type's principals keyed by name, filled on
		/// first request.
		/// </summary>
		Hashtable objectTypesMap = new Hashtable();

		/// <summary>
		/// Constructor, for the Domain superclass expects a Answer in the form of a string as clientele=nordaza clienteleName=nordaza Group=xyz ,
		/// for this class the "Group=xyz is cut, if it not exist a new answer would be contructed
		/// </summary>
		/// <param name="directory">reference to the directory</param>
		/// <param name="webResponse">string cantaining the key/ value pairs of the subject attributes</param>
		/// <param name="index">index of the point, where the properties start in the array</param>
		public Domain(UserManagementDirectory directory, string[] webResponse, ref int index) : base(directory, new string[0], ref index)
		{
			if (webResponse.Length <= index)
			{
				return;
			}
			// Checks the array's first element, not the one at index, to tell a full record from a
			// bare domain name.
			if (webResponse[0].StartsWith("clientele="))
			{
				base.ProcessWebResponse(webResponse, ref index);
			}
			else
			{
				// A bare name becomes a domain with that name, domain and display name, id -1 and
				// a default clientele, and the index moves past that one entry.
				this.AddProperty(PropertyNames.nameProp, webResponse[index]);
				this.AddProperty(PropertyNames.idProp, "-1");
				this.AddProperty(PropertyNames.clienteleProp, "defaultclientele");
				this.AddProperty(PropertyNames.domainProp, webResponse[index]);
				this.AddProperty(PropertyNames.displayNameProp, webResponse[index]);
				index++;
			}
		}

		/// <summary>
		/// Overrides Principal.Logout with an empty body, so a domain keeps its directory
		/// reference.
		/// </summary>
		public override void Logout()
		{
		}

		/// <summary>
		/// indexer using UserManagementDirectory.ObjectTypeInfo as key, returns hashtable containing the principals as value
		/// </summary>
		internal Hashtable this[UserManagementDirectory.ObjectTypeInfo objType]
		{
			// A null objType makes Contains throw ArgumentNullException.
			get
			{
				if (objectTypesMap.Contains(objType))
				{
					return objectTypesMap[objType] as Hashtable;
				}
				string[] allValues = base.Service.GetAllPrincipals(Directory.AccessToken, Directory.Clientele, this.Domain, objType.ClassName, false);

				Hashtable table = new Hashtable();
				// Each Principal constructor advances i past one record, which moves this loop
				// forward. Two principals with the same name make Add throw ArgumentException.
				for (int i = 0; i < allValues.Length; )
				{
					Principal principal = new Principal(Directory, allValues, ref i);
					table.Add(principal.Name, principal);
				}

				objectTypesMap.Add(objType, table);
				return table;
			}
		}
		/// <summary>
		/// returns the principal depending on the passed objecttype and using the name as key
		/// </summary>
		/// <param name="objType">describes the type of the principal, mostly User or Group</param>
		/// <param name="username">the name of the principal</param>
		/// <returns>the principal found or null</returns>
		internal Principal GetPrincipal(UserManagementDirectory.ObjectTypeInfo objType, string username)
		{
			Hashtable table = this[objType];
			if (table != null && table.Contains(username))
			{
				return table[username] as Principal;
			}
			return null;
		}

		/// <summary>
		/// Hides the inherited Clientele inside Domain and reads the directory's clientele instead
		/// of the stored property.
		/// </summary>
		private string Clientele
		{
			get
			{
				if (Directory != null)
				{
					return Directory.Clientele;
				}
				return string.Empty;
			}
		}
		/// <summary>
		/// returns an ICollection of groups of this domain
		/// </summary>
		internal ICollection Groups
		{
			get
			{
				return this[Directory.GroupObjectTypeInfo].Values;
			}
		}
		/// <summary>
		/// returns an ICollection of users of this domain
		/// </summary>
		internal ICollection Users
		{
			get
			{
				return this[Directory.UserObjectTypeInfo].Values;
			}
		}
		/// <summary>
		/// Indexer with principal as key
		/// </summary>
		public Principal this[Principal principal]
		{
			get
			{
				// Finds the table for the principal's object type, loading it if needed, and looks
				// the principal up by name.
				Hashtable h = this[principal.ObjectTypeInfo];
				if ((h as Hashtable).ContainsKey(principal.Name))
				{
					return h[principal.Name] as Principal;
				}
				return null;
			}
			set
			{
				// Adds or replaces the entry under the principal's name in the table for its
				// object type.
				Hashtable h = this[principal.ObjectTypeInfo];
				h[principal.Name] = value;
			}
		}
	}
}
