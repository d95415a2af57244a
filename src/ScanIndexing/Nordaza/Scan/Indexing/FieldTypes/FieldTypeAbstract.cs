/*
 * Base for indexing field types. It holds the settings its subclasses share (constraint,
 * precision, read-only, visibility, focus skipping, mandatory, value-changed) and leaves the data
 * type and the create, read and update steps of an indexing control to subclasses. The constraint
 * is the only state that Serialize writes and Deserialize reads back. Two static helpers read a
 * per-user registry switch and, unless that switch is set, turn on suggestion-style auto complete
 * for a text box.
 */
using System;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App.Scripting;
using Microsoft.Win32;
using System.Diagnostics;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	public abstract class FieldTypeAbstract : IFieldType
	{
		private IConstraint m_constraint;
		private bool m_Visible = true;
		private int m_precision;
		private bool m_ReadOnly;
		private bool m_SkipFocus;
		private bool m_bMandatory;
		/// <summary>
		/// Starts true, so a new field type reports a changed value until something clears it.
		/// </summary>
		private bool m_bValueChanged = true;

		public abstract Type DataType
		{
			get;
		}


		public abstract Control CreateIndexingControl(object initialValue);
		public abstract object ReadIndexingValue(Control control);
		public abstract void UpdateControl(Control control, object value);

		public IConstraint Constraint
		{
			get { return m_constraint; }
			set { m_constraint = value; }
		}

		public void Serialize(IConfigNode node)
		{
			if (m_constraint != null)
			{
				// The full type name is stored so Deserialize can hand it to ConstraintManager and
				// recreate the same constraint class from the Constraint sub node.
				node.SetString("ConstraintType", m_constraint.GetType().FullName);
				m_constraint.Serialize(node.GetSubNode("Constraint"));
			}
		}

		public void Deserialize(IConfigNode node)
		{
			try
			{
				// When the stored values are missing, MissingValueException is swallowed and the
				// current constraint is left as it was.
				m_constraint = ConstraintManager.CreateConstraint(node.GetString("ConstraintType"),
					node.GetSubNode("Constraint"));
			}
			catch (MissingValueException) {}
		}

		public virtual string DisplayName
		{
			get { return GetType().FullName; }
		}

		public virtual int Precision
		{
			get { return m_precision; }
			set { m_precision = value; }
		}

		public virtual int Scale
		{
			get { return 0; }
			// Writes are ignored here, and the getters return fixed values; only an override can
			// store a scale or unit.
			set { ; }
		}

		public virtual string Unit
		{
			get { return null; }
			set { ; }
		}

		public virtual bool ReadOnly
		{
			get { return m_ReadOnly; }
			set { m_ReadOnly = value; }
		}

		public virtual bool Visible
		{
			get { return m_Visible; }
			set { m_Visible = value; }
		}

		public virtual bool SkipFocus
		{
			get { return m_SkipFocus; }
			set { m_SkipFocus = value; }
		}

		public virtual bool Mandatory
		{
			get { return m_bMandatory; }
			set { m_bMandatory = value; }
		}

		public virtual bool ValueChanged
		{
			get { return m_bValueChanged; }
			set { m_bValueChanged = value; }
		}

		public virtual void Reset()
		{
		}

		public virtual void Configure(Control parent)
		{
		}

		/// <summary>
		/// Gets the boolean value if application of auto complete functionality to the index fields should be disabled or not.
		/// </summary>
		public static bool DisableIndexAutoComplete
		{
			get
			{
				// The registry is read on every access. A missing key, an empty value, or text
				// that Boolean.Parse rejects all leave the default false; rejected text also
				// writes a trace entry.
				bool disableAutoComplete = false;

            RegistryKey key = Registry.CurrentUser.OpenSubKey(
                "Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings");
            if (key == null)
               return disableAutoComplete;

            string strValue = (string)key.GetValue("B:DisableIndexAutoComplete");
            if (!string.IsNullOrEmpty(strValue))
            {
               try
               {
                  disableAutoComplete = Boolean.Parse((string)strValue);
               }
               catch (FormatException)
               {
                  Trace.WriteLine("Parsing value of 'B:DisableIndexAutoComplete' failed. Value = '" + (string)strValue + "'", Levels.level2);
               }
            }
				return disableAutoComplete;
			}
		}

		/// <summary>
		/// Sets the auto complete settings for the specified text box according to AutoCompleteStorage object.
		/// </summary>
		public static void EnableAutoComplete(TextBox textBox)
		{
			if (FieldTypeAbstract.DisableIndexAutoComplete == true)
				return;
			if (textBox != null)
			{
				// Suggestions come from the text box's own custom source collection, so this has
				// visible effect only once that collection holds entries.
				textBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
				textBox.AutoCompleteMode = AutoCompleteMode.Suggest;
			}
		}
	}
}
