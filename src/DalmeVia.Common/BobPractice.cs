/*
 * Practice is a cloneable record of a practice: an id and display name within an optional group,
 * plus flags for ART, fixed ART, user fields and whether it may be changed or deleted. Only the
 * public read-write properties without XmlIgnore (Name, Id, Group, NormGuid, UseART, UseFixART,
 * UserFieldName) take part in XML serialization, so the protected flags and CanART are not
 * persisted that way. PractPar holds the parameters of one registration and is read-only after
 * construction.
 */
using System;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
	[Serializable]
	public class Practice : ICloneable
	{
		public string Name { get; set; } = string.Empty;

		public string Id { get; set; } = string.Empty;

		public string Group { get; set; } = string.Empty;

		protected bool canFixART = false;
		/// <summary>
		/// A practice allows ART and disallows fixed ART unless a constructor or setter says
		/// otherwise.
		/// </summary>
		protected bool canART = true;

		protected bool canBeChanged = true;
		protected bool canBeDeleted = true;

		protected string userFieldName = string.Empty;
		protected string practicecontrol = string.Empty;

        public string NormGuid { get; set; } = string.Empty;

        public Practice()
		{
		}

		public Practice(string name, string id) : this()
		{
			this.Name = name;
			this.Id = id;
		}

		public Practice(string name, string id, string group) : this(name, id)
		{
			this.Name = name;
			this.Id = id;
			this.Group = group;
		}

		public Practice(string name, string id, string group, bool canART) : this(name, id, group)
		{
			this.canART = canART;
		}

		/// <summary>
		/// Only the type's full name is kept, not the Type itself.
		/// </summary>
		public Practice(string name, string id, string group, bool canART, Type practicecontrol) : this(name, id, group, canART)
		{
			this.practicecontrol = practicecontrol.FullName;
		}

		public bool UseART { get; set; }

		public bool UseFixART { get; set; }

		public string UserFieldName
		{
			get
			{
				return userFieldName;
			}
			set
			{
				userFieldName = value;
			}
		}

		[XmlIgnore]
		public Type PracticeControl
		{
			get
			{
				return null;
			}
			set
			{
				practicecontrol = value == null ? null : value.FullName;
			}
		}
		[XmlIgnore]
		public string UserFieldNameDisplay
		{
			get
			{
				// Prefixes the stored name for display, e.g. "Amount" shows as "Custom Amount".
				return "Custom " + userFieldName;
			}
			set
			{
				// Removes every occurrence of "Custom ", so "Custom Amount" is stored as "Amount".
				userFieldName = value.Replace("Custom ", "");
			}
		}

		[XmlIgnore]
		public bool CanBeChanged
		{
			get
			{
				return canBeChanged;
			}
		}

		[XmlIgnore]
		public bool CanBeDeleted
		{
			get
			{
				return canBeDeleted;
			}
		}

		[XmlIgnore]
		public bool CanART
		{
			get
			{
				return this.canART;
			}
			set
			{
				this.canART = value;
			}
		}

		[XmlIgnore]
		public bool CanFixART
		{
			get
			{
				return this.canFixART;
			}
			set
			{
				this.canFixART = value;
			}
		}

		[XmlIgnore]
		public bool DateDataType { get; set; }

		/// <summary>
		/// With Group "Sales" and Name "Invoice" this gives "Sales Invoice"; with an empty Group
		/// only "Invoice".
		/// </summary>
		public override string ToString()
		{
			if (Group == string.Empty)
			{
				return string.Format("{0}", Name);
			}
			else
			{
				return string.Format("{0} {1}", Group, Name);
			}
		}

		public static Practice GetEmptyPractice()
		{
			return new Practice();
		}

		#region ICloneable Member

		/// <summary>
		/// MemberwiseClone copies every field into a new object; PracticeManager.GetPractice
		/// returns such copies, so callers can change them without touching the registered
		/// practice.
		/// </summary>
		public virtual object Clone()
		{
			return this.MemberwiseClone();
		}
		#endregion
	}

	public struct PractPar
	{
		public string Name { get; private set; }

		public string Id { get; private set; }

		public string Group { get; private set; }

		public bool CanART { get; private set; }

		public bool CanUserField { get; private set; }

		/// <summary>
		/// Unless given, ART is allowed and user fields are not.
		/// </summary>
		public PractPar(string name, string id, string group, bool canART = true, bool canUserField = false)
		{
			this.Name = name;
			this.Id = id;
			this.Group = group;
			this.CanART = canART;
			this.CanUserField = canUserField;
		}
	}
}
