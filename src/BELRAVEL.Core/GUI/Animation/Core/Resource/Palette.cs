/*
 * Provides attributes whose category and description text are looked up in resources, plus typed
 * helpers for reading resource values. Each attribute stores a type and a key, and resolves the
 * key on demand through CGResource. CGResource opens the resources named after that type's full
 * name in the type's assembly, building a new ResourceManager on every call. The overloads without
 * a culture pass null, which ResourceManager treats as the current UI culture. Typed getters
 * return the type's default value when the stored value is missing or has another type.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Resources;
using System.Text;
using System.Windows.Forms;

namespace BELRAVEL.GUI.Animation.Core.Resource
{
	#region CGCategoryAttribute

	[AttributeUsage(AttributeTargets.All)]
	internal sealed class CGCategoryAttribute : CategoryAttribute
	{
		#region Construction

		/// <summary>
		/// category is passed to CategoryAttribute and is also the resource key that is later
		/// looked up under classType.
		/// </summary>
		public CGCategoryAttribute(Type classType, string category)
			: base(category)
		{
			m_classType = classType;
		}

		#endregion

		#region Methods

		/// <summary>
		/// CategoryAttribute calls this with the stored category text. The result is the string
		/// resource of that name in classType's resources, for the current UI culture.
		/// </summary>
		protected override string GetLocalizedString(string value)
		{
			return CGResource.GetString(m_classType, value);
		}

		#endregion

		#region Variables

		private readonly System.Type m_classType;

		#endregion

	}

	#endregion

	#region CGDescriptionAttribute

	[AttributeUsage(AttributeTargets.All)]
	internal sealed class CGDescriptionAttribute : DescriptionAttribute
	{
		#region Construction

		public CGDescriptionAttribute(Type classType, string description)
			: base(description)
		{
			m_classType = classType;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Example: for an attribute built with (typeof(Foo), "Foo.Speed"), the first read looks up
		/// "Foo.Speed" in the resources named after Foo's full name. It stores the result in
		/// DescriptionValue and returns it; later reads skip the lookup.
		/// </summary>
		public override string Description
		{
			get
			{
				if (!m_replaced)
				{
					// The flag is set before the lookup runs, so each instance performs the lookup
					// at most once, whatever it returns.
					m_replaced = true;
					DescriptionValue = CGResource.GetString(m_classType, base.Description);
				}// end if

				return base.Description;
			}
		}

		#endregion

		#region Variables

		/// <summary>
		/// False until the first read of Description has replaced the key with its looked-up text.
		/// </summary>
		private bool m_replaced;
		private readonly Type m_classType;

		#endregion
	}

	#endregion

	#region CGResource

	/// <summary>
	/// Has only static members; the private constructor prevents instances from being created.
	/// </summary>
	internal sealed class CGResource
	{
		private CGResource()
		{
		}// end of Ctor.

		#region methods

		public static bool GetBoolean(System.Type classType, string resourceName)
		{
			return GetBoolean(classType, null, resourceName);
		}//end of GetBoolean

		public static bool GetBoolean(System.Type classType, System.Globalization.CultureInfo culture, string resourceName)
		{
			// The base name is the type's full name, so for class Y in namespace X the lookup
			// reads X.Y resources embedded in the assembly that defines the type.
			System.Resources.ResourceManager Manager = new System.Resources.ResourceManager(classType.FullName, classType.Module.Assembly);
			object o = Manager.GetObject(resourceName, culture);

			// Anything other than a boxed bool, null included, yields false.
			return o is bool && (bool)o;
		}//end of GetBoolean

		public static byte GetByte(System.Type classType, string resourceName)
		{
			return GetByte(classType, null, resourceName);
		}//end of GetByte

		public static byte GetByte(System.Type classType, System.Globalization.CultureInfo culture, string resourceName)
		{
			System.Resources.ResourceManager Manager = new System.Resources.ResourceManager(classType.FullName, classType.Module.Assembly);
			object o = Manager.GetObject(resourceName, culture);

			// A stored int of 5 yields 0 here, because the type test needs an exact byte and no
			// numeric conversion is made.
			return (o is byte) ? (byte)o : (byte)0;
		}//end of GetByte

		public static char GetChar(System.Type classType, string resourceName)
		{
			return GetChar(classType, null, resourceName);
		}//end of GetChar

		public static char GetChar(System.Type classType, System.Globalization.CultureInfo culture, string resourceName)
		{
			System.Resources.ResourceManager Manager = new System.Resources.ResourceManager(classType.FullName, classType.Module.Assembly);
			object o = Manager.GetObject(resourceName, culture);

			return (o is char) ? (char)o : '\0';
		}//end of GetChar

		public static double GetDouble(System.Type classType, string resourceName)
		{
			return GetDouble(classType, null, resourceName);
		}//end of GetDouble

		public static double GetDouble(System.Type classType, System.Globalization.CultureInfo culture, string resourceName)
		{
			System.Resources.ResourceManager Manager = new ResourceManager(classType.FullName, classType.Module.Assembly);
			object o = Manager.GetObject(resourceName, culture);

			return (o is double) ? (double)o : 0.0d;
		}//end of GetDouble

		public static Single GetFloat(System.Type classType, string resourceName)
		{
			return GetFloat(classType, null, resourceName);
		}//end of GetFloat

		public static Single GetFloat(System.Type classType, System.Globalization.CultureInfo culture, string resourceName)
		{
			ResourceManager Manager = new ResourceManager(classType.FullName, classType.Module.Assembly);
			object o = Manager.GetObject(resourceName, culture);

			return (o is float) ? (float)o : (float)0;
		}//end of GetFloat

		public static int GetInt(System.Type classType, string resourceName)
		{
			return GetInt(classType, null, resourceName);
		}//end of GetInt

		public static int GetInt(System.Type classType, System.Globalization.CultureInfo culture, string resourceName)
		{
			ResourceManager Manager = new ResourceManager(classType.FullName, classType.Module.Assembly);
			object o = Manager.GetObject(resourceName, culture);

			return (o is int) ? (int)o : 0;
		}//end of GetInt

		public static long GetLong(System.Type classType, string resourceName)
		{
			return GetLong(classType, null, resourceName);
		}//end of GetLong

		public static long GetLong(System.Type classType, System.Globalization.CultureInfo culture, string resourceName)
		{
			ResourceManager Manager = new ResourceManager(classType.FullName, classType.Module.Assembly);
			object o = Manager.GetObject(resourceName, culture);

			return (o is long) ? (long)o : (long)0;
		}//end of GetLong

		public static object GetObject(System.Type classType, string resourceName)
		{
			return GetObject(classType, null, resourceName);
		}//end of GetObject

		public static object GetObject(System.Type classType, System.Globalization.CultureInfo culture, string resourceName)
		{
			System.Resources.ResourceManager Manager = new ResourceManager(classType.FullName, classType.Module.Assembly);
			// Returns whatever ResourceManager.GetObject gives, with no type check and no default.
			return Manager.GetObject(resourceName, culture);
		}//end of GetObject

		public static short GetShort(System.Type classType, string resourceName)
		{
			return GetShort(classType, null, resourceName);
		}//end of GetShort

		public static short GetShort(System.Type classType, System.Globalization.CultureInfo culture, string resourceName)
		{
			System.Resources.ResourceManager Manager = new ResourceManager(classType.FullName, classType.Module.Assembly);
			object o = Manager.GetObject(resourceName, culture);

			return (o is short) ? (short)o : (short)0;
		}//end of GetShort

		public static string GetString(System.Type classType, string resourceName)
		{
			return GetString(classType, null, resourceName);
		}//end of GetString

		public static string GetString(System.Type classType, System.Globalization.CultureInfo culture, string resourceName)
		{
			ResourceManager Manager = new ResourceManager(classType.FullName, classType.Module.Assembly);
			// When the named resource exists but holds a non-string object,
			// ResourceManager.GetString throws InvalidOperationException.
			return Manager.GetString(resourceName, culture);
		}//end of GetString

		public static string GetString(System.Type classType, string resourceName, params object[] args)
		{
			return GetString(classType, null, resourceName, args);
		}//end of GetString

		public static string GetString(System.Type classType, System.Globalization.CultureInfo culture, string resourceName, params object[] args)
		{
			string res = GetString(classType, culture, resourceName);

			// Formats only when arguments are given; with a null or empty array the raw text is
			// returned unchanged, so braces in it need no escaping. Example: the text "{0} frames"
			// with args {12} gives "12 frames". A null culture makes String.Format use the current
			// culture.
			return (args != null && args.Length > 0) ? String.Format(culture, res, args) : res;
		}//end of GetString

		#endregion
	}

	#endregion
}
