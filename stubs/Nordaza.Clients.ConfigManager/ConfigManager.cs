// Stand-in for the client configuration library (Nordaza.Clients.ConfigManager) that the scan
// clients and their extensions use; its source is not part of this suite. A configuration node is
// a registry key whose values carry their type in their name ("S:" text, "L:" number, "B:" true or
// false, all kept as text), as the clients' direct registry reads show; members are those the callers use.
using System;
using System.Reflection;
using Microsoft.Win32;

namespace Nordaza.Clients.ConfigManager
{
	/// <summary>A named set of values with sub-nodes.</summary>
	public interface IConfigNode
	{
		IConfigNode GetSubNode(string name);
		/// <summary>Throws MissingValueException when the value is not there.</summary>
		string GetString(string name);
		void SetString(string name, string value);
		/// <summary>Throws MissingValueException when the value is not there.</summary>
		bool GetBool(string name);
		void SetBool(string name, bool value);
		/// <summary>Throws MissingValueException when the value is not there.</summary>
		long GetLong(string name);
		void SetLong(string name, long value);
		/// <summary>Throws MissingValueException when the value is not there.</summary>
		double GetDouble(string name);
		void SetDouble(string name, double value);
		/// <summary>Removes the sub-node with its values and sub-nodes.</summary>
		void DeleteSubNode(string name);
		string[] GetValueNames();
		string[] GetSubNodeNames();
	}

	public enum RegistryRoot
	{
		HKLM,
		LocalMachine = HKLM,
		HKCU,
		CurrentUser = HKCU,
		LocalMachineNode = HKLM,
		CurrentUserNode = HKCU,
	}

	public class MissingValueException : Exception
	{
		public MissingValueException(string name) : base("Missing configuration value: " + name) { }
	}

	/// <summary>The values of a node by name; the node kinds keep them in their own place.</summary>
	public abstract class ConfigNodeBase : IConfigNode
	{
		public abstract IConfigNode GetSubNode(string name);
		internal abstract object GetValue(string name);
		internal abstract void SetValue(string name, object value);
		public abstract string[] GetValueNames();
		public abstract string[] GetSubNodeNames();
		public abstract void DeleteSubNode(string name);
		internal abstract void DeleteValue(string name);

		public long GetLong(string name)
		{
			return Convert.ToInt64(GetValue(name));
		}

		public void SetLong(string name, long value)
		{
			SetValue(name, value);
		}

		/// <summary>A double is kept as its invariant text, so that it reads back the same everywhere.</summary>
		public double GetDouble(string name)
		{
			return Convert.ToDouble(GetValue(name), System.Globalization.CultureInfo.InvariantCulture);
		}

		public void SetDouble(string name, double value)
		{
			SetValue(name, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		}

		public string GetString(string name)
		{
			return Convert.ToString(GetValue(name));
		}

		public void SetString(string name, string value)
		{
			SetValue(name, value);
		}

		/// <summary>A bool is kept as itself; a number, or its text, reads as true when it is not 0.</summary>
		public bool GetBool(string name)
		{
			object value = GetValue(name);
			long number;
			return value is string && long.TryParse((string)value, out number) ? number != 0 : Convert.ToBoolean(value);
		}

		public void SetBool(string name, bool value)
		{
			SetValue(name, value);
		}
	}

	/// <summary>A configuration node held in memory, with its sub-nodes.</summary>
	public class MemoryConfigNode : ConfigNodeBase
	{
		private readonly System.Collections.Generic.Dictionary<string, object> m_values = new System.Collections.Generic.Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		private readonly System.Collections.Generic.Dictionary<string, MemoryConfigNode> m_nodes = new System.Collections.Generic.Dictionary<string, MemoryConfigNode>(StringComparer.OrdinalIgnoreCase);

		public override IConfigNode GetSubNode(string name)
		{
			MemoryConfigNode node;
			if (!m_nodes.TryGetValue(name, out node))
				m_nodes[name] = node = new MemoryConfigNode();
			return node;
		}

		internal override object GetValue(string name)
		{
			object value;
			if (!m_values.TryGetValue(name, out value)) throw new MissingValueException(name);
			return value;
		}

		internal override void SetValue(string name, object value)
		{
			m_values[name] = value;
		}

		public override string[] GetValueNames()
		{
			return new System.Collections.Generic.List<string>(m_values.Keys).ToArray();
		}

		public override string[] GetSubNodeNames()
		{
			return new System.Collections.Generic.List<string>(m_nodes.Keys).ToArray();
		}

		public override void DeleteSubNode(string name)
		{
			m_nodes.Remove(name);
		}

		internal override void DeleteValue(string name)
		{
			m_values.Remove(name);
		}
	}

	/// <summary>A configuration node kept as the registry key root\path.</summary>
	public class RegistryConfigNode : ConfigNodeBase
	{
		private readonly RegistryRoot m_root;
		private readonly string m_path;

		public RegistryConfigNode(RegistryRoot root, string path)
		{
			m_root = root;
			m_path = path;
		}

		private RegistryKey BaseKey
		{
			get { return m_root == RegistryRoot.HKCU ? Registry.CurrentUser : Registry.LocalMachine; }
		}

		public override IConfigNode GetSubNode(string name)
		{
			return new RegistryConfigNode(m_root, m_path + "\\" + name);
		}

		private static readonly string[] s_prefixes = { "S:", "L:", "B:" };

		/// <summary>The value under its typed name: text, a long or a bool.</summary>
		internal override object GetValue(string name)
		{
			using (RegistryKey key = BaseKey.OpenSubKey(m_path))
			{
				string text = null;
				string prefix = null;
				foreach (string p in s_prefixes)
					if (key != null && (text = key.GetValue(p + name) as string) != null) { prefix = p; break; }
				if (text == null) throw new MissingValueException(name);
				if (prefix == "L:") return Convert.ToInt64(text);
				if (prefix == "B:") return bool.Parse(text);
				return text;
			}
		}

		internal override void SetValue(string name, object value)
		{
			string prefix = value is bool ? "B:" : value is int || value is long ? "L:" : "S:";
			using (RegistryKey key = BaseKey.CreateSubKey(m_path))
			{
				foreach (string p in s_prefixes)
					if (p != prefix) key.DeleteValue(p + name, false);
				key.SetValue(prefix + name, value is bool ? ((bool)value ? "true" : "false") : Convert.ToString(value));
			}
		}

		/// <summary>The names of the typed values, without their type.</summary>
		public override string[] GetValueNames()
		{
			using (RegistryKey key = BaseKey.OpenSubKey(m_path))
			{
				System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
				if (key != null)
					foreach (string name in key.GetValueNames())
						if (Array.IndexOf(s_prefixes, name.Length > 2 ? name.Substring(0, 2) : name) >= 0)
							names.Add(name.Substring(2));
				return names.ToArray();
			}
		}

		public override string[] GetSubNodeNames()
		{
			using (RegistryKey key = BaseKey.OpenSubKey(m_path))
				return key == null ? new string[0] : key.GetSubKeyNames();
		}

		public override void DeleteSubNode(string name)
		{
			BaseKey.DeleteSubKeyTree(m_path + "\\" + name, false);
		}

		internal override void DeleteValue(string name)
		{
			using (RegistryKey key = BaseKey.OpenSubKey(m_path, true))
				if (key != null)
					foreach (string p in s_prefixes)
						key.DeleteValue(p + name, false);
		}
	}

	/// <summary>
	/// Marks a field that ConfigNodeOperations copies to and from the value of this name; on a
	/// class, every public field under its own name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
	public class ConfigNodeValueAttribute : Attribute
	{
		public ConfigNodeValueAttribute()
		{
		}

		public ConfigNodeValueAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	/// <summary>Copies the ConfigNodeValue fields of an object to and from a node.</summary>
	public static class ConfigNodeOperations
	{
		private static void ForEachValue(object obj, Action<FieldInfo, string> action)
		{
			// A class marked as a whole, or one without any marked field (a plain settings record),
			// is copied by its public fields under their own names.
			bool anyMarked = false;
			for (Type type = obj.GetType(); type != null; type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					anyMarked |= field.IsDefined(typeof(ConfigNodeValueAttribute), false);
			if (obj.GetType().IsDefined(typeof(ConfigNodeValueAttribute), false) || !anyMarked)
			{
				foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
					action(field, field.Name);
				return;
			}
			for (Type type = obj.GetType(); type != null; type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					foreach (ConfigNodeValueAttribute attribute in field.GetCustomAttributes(typeof(ConfigNodeValueAttribute), false))
						action(field, attribute.Name ?? field.Name);
		}

		/// <summary>Writes the fields of obj into node; bools as bools, integers as numbers, the rest as text.</summary>
		public static void Transform(IConfigNode node, object obj)
		{
			ConfigNodeBase target = (ConfigNodeBase)node;
			ForEachValue(obj, (field, name) =>
			{
				object value = field.GetValue(obj);
				if (IsRecord(field.FieldType)) { if (value != null) Transform(node.GetSubNode(name), value); return; }
				if (value is bool || value is int) target.SetValue(name, value);
				else target.SetValue(name, Convert.ToString(value));
			});
		}

		/// <summary>
		/// Reads the fields of obj from node. A missing value throws MissingValueException when
		/// mustExist is set, otherwise the field keeps its value.
		/// </summary>
		public static void Transform(object obj, IConfigNode node, bool mustExist)
		{
			ConfigNodeBase source = (ConfigNodeBase)node;
			ForEachValue(obj, (field, name) =>
			{
				object value;
				if (IsRecord(field.FieldType)) { value = field.GetValue(obj); if (value != null) Transform(value, node.GetSubNode(name), mustExist); return; }
				try
				{
					value = source.GetValue(name);
				}
				catch (MissingValueException)
				{
					if (mustExist) throw;
					return;
				}
				field.SetValue(obj, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, Convert.ToString(value)) : Convert.ChangeType(value, field.FieldType));
			});
		}

		/// <summary>Reads the fields of obj from node; a missing value throws MissingValueException.</summary>
		public static void Transform(object obj, IConfigNode node)
		{
			Transform(obj, node, true);
		}

		/// <summary>A field of a class type other than text is a record of its own, kept in a sub-node.</summary>
		private static bool IsRecord(Type type)
		{
			return type.IsClass && type != typeof(string) && !type.IsArray;
		}

		/// <summary>Removes every value and sub-node of node.</summary>
		public static void Clear(IConfigNode node)
		{
			ConfigNodeBase target = (ConfigNodeBase)node;
			foreach (string name in target.GetValueNames())
				target.DeleteValue(name);
			foreach (string name in target.GetSubNodeNames())
				target.DeleteSubNode(name);
		}

		/// <summary>Copies the values and sub-nodes of source into target.</summary>
		public static void Copy(IConfigNode target, IConfigNode source)
		{
			ConfigNodeBase from = (ConfigNodeBase)source;
			ConfigNodeBase to = (ConfigNodeBase)target;
			foreach (string name in from.GetValueNames())
				to.SetValue(name, from.GetValue(name));
			foreach (string name in from.GetSubNodeNames())
				Copy(to.GetSubNode(name), from.GetSubNode(name));
		}
	}
}
