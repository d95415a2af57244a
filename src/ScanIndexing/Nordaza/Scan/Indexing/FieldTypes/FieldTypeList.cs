using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using Nordaza.Scan.App.Scripting;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	/// <summary>
	/// IList that keeps a master list of values and mirrors every change into all registered combo
	/// boxes, so they share one choice list.
	/// </summary>
	public class ControlsCollection : IList
	{
		private List< ComboBox > m_ComboBoxes = new List< ComboBox >();
		private ArrayList m_Values = new ArrayList();

		/// <summary>
		/// A newly added combo box is refilled from the master values, replacing whatever items it
		/// already had.
		/// </summary>
		public void AddControl(ComboBox control)
		{
			m_ComboBoxes.Add( control );
			control.Items.Clear();
			foreach( object odbviValue in m_Values )
			{
				control.Items.Add( odbviValue );
			}
		}

		public void ClearControls()
		{
			m_ComboBoxes.Clear();
		}

		public ArrayList Values
		{
			get { return m_Values; }
		}

		public int Add(object value)
		{
			// Returns the index from the last combo box. With none registered it returns 0,
			// whatever the value's real position.
			int rc = 0;
			foreach( ComboBox control in m_ComboBoxes )
			{
				rc = control.Items.Add( value );
			}
			m_Values.Add( value );
			return rc;
		}

		public bool IsReadOnly
		{
			get
			{
				if( m_ComboBoxes.Count == 0 )
				{
					return false;
				}
				// Reports the first combo box only, on the assumption that all of them match.
				return m_ComboBoxes[ 0 ].Items.IsReadOnly;
			}
		}

		public object this[ int index ]
		{
			get { return m_Values[ index ]; }
			// Combo boxes are updated before the master list, so an index out of range throws
			// before m_Values changes, unless no boxes are registered.
			set
			{
				foreach( ComboBox control in m_ComboBoxes )
				{
					control.Items[ index ] = value;
				}
				m_Values[ index ] = value;
			}
		}

		public void RemoveAt(int index)
		{
			foreach( ComboBox control in m_ComboBoxes )
			{
				control.Items.RemoveAt( index );
			}
			m_Values.RemoveAt( index );
		}

		public void Insert(int index, object value)
		{
			foreach( ComboBox control in m_ComboBoxes )
			{
				control.Items.Insert( index, value );
			}
			m_Values.Insert( index, value );
		}

		public void Remove(object value)
		{
			foreach( ComboBox control in m_ComboBoxes )
			{
				control.Items.Remove( value );
			}
			m_Values.Remove( value );
		}

		public bool Contains(object value)
		{
			return m_Values.Contains( value );
		}

		public void Clear()
		{
			foreach( ComboBox control in m_ComboBoxes )
			{
				control.Items.Clear();
			}
			m_Values.Clear();
		}

		public int IndexOf(object value)
		{
			return m_Values.IndexOf( value );
		}

		public bool IsFixedSize
		{
			get { return false; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public int Count
		{
			get { return m_Values.Count; }
		}

		public void CopyTo(Array array, int index)
		{
			m_Values.CopyTo( array, index );
		}

		public object SyncRoot
		{
			get { return null; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_Values.GetEnumerator();
		}
	}

	public abstract class FieldTypeList : FieldTypeAbstract
	{
		/// <summary>
		/// Set once from DisableIndexAutoComplete when the type loads and shared by all list
		/// fields. Changing it only affects controls created afterwards.
		/// </summary>
		static public bool EnableComboBoxAutoComplete = !DisableIndexAutoComplete;
		public event EventHandler InvalidValueEmptied;
		
		private ControlsCollection m_Controls = new ControlsCollection();

		/// <summary>
		/// Provides access to the underlying controls collection.
		/// </summary>
		public ControlsCollection Controls
		{
			get { return m_Controls; }
		}

		public FieldTypeList()
		{
		}

		public override Control CreateIndexingControl(object initialValue)
		{
			CustomComboBox comboBox = new CustomComboBox();
			comboBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			// Without free typing the list is DropDownList, so only existing items can be chosen.
			if (!EnableComboBoxAutoComplete)
			{
				comboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
				comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			}
			else
			{
				comboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
				comboBox.DropDownStyle = ComboBoxStyle.DropDown;
			}
			comboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
			// Registering before UpdateControl means the items exist by the time the initial value
			// is looked up.
			m_Controls.AddControl( comboBox );
			UpdateControl( comboBox, initialValue );
			return comboBox;
		}

		/// <summary>
		/// Retrieves the type save indexing value from the supplied control.
		/// </summary>
		/// <param name="control">The control containing the value.</param>
		/// <returns>The type save value.</returns>
		public override object ReadIndexingValue(Control control)
		{
			try
			{
				ComboBox comboBox = control as ComboBox;
				// A selected item takes precedence. Typed text is returned only when free typing
				// is allowed.
				if (comboBox != null && comboBox.SelectedItem != null)
				{
					return comboBox.SelectedItem;
				}
				else if (comboBox != null && EnableComboBoxAutoComplete
                    && comboBox.DropDownStyle == ComboBoxStyle.DropDown && !string.IsNullOrEmpty(comboBox.Text))
				{
					return comboBox.Text;
				}
				else
				{
					return null;
				}
			}
			catch
			{
				return null;
			}
		}

        /// <summary>
        /// Updates the class as a .Net WinForms control.
        /// </summary>
        /// <param name="control">The control to be updated.</param>
        /// <param name="value">The value for updating the control.</param>
		public override void UpdateControl(Control control, object value)
		{
			ComboBox comboBox = control as ComboBox;
			
			if (comboBox == null)
			{
				Trace.WriteLine( "FieldTypeList.UpdateControl: control is not a ComboBox.", "2.LOGSEV" );
				return;
			}

			if (comboBox.Items.Count > 0)
			{
				// Null is searched as an empty string, so an empty item can be selected.
				if (value == null)
				{
					value = string.Empty;
				}
				int foundItemIndex = FindItem( comboBox, value );
				if (foundItemIndex >= 0)
				{
					comboBox.SelectedIndex = foundItemIndex;
				}
				else
				{
					comboBox.SelectedIndex = -1;
					// Free-typed text that matches no item is cleared. Without free typing the
					// value is written to Text instead.
					if (comboBox.DropDownStyle == ComboBoxStyle.DropDown && EnableComboBoxAutoComplete)
					{
						string textToRestore = comboBox.Text;
						comboBox.Text = string.Empty;

						// Only tell listeners when the user is in the control and real text was
						// thrown away, not while values load from code.
						if (comboBox.Focused && !string.IsNullOrEmpty(textToRestore))
						{
							OnInvalidValueEmptied( control );
						}
					}
					else
					{
						comboBox.Text = value.ToString();
					}
				}
			}
            else if (!string.IsNullOrEmpty(comboBox.Text)
				&& comboBox.DropDownStyle == ComboBoxStyle.DropDown
				&& EnableComboBoxAutoComplete)
			{
				comboBox.Text = string.Empty;
			}
		}

		protected virtual void OnInvalidValueEmptied(Control control)
		{
			if (InvalidValueEmptied != null)
			{
				InvalidValueEmptied( control, null );
			}
		}

		/// <summary>
		/// Empties the control collection.
		/// </summary>
		public override void Reset()
		{
			// Only unlinks the combo boxes; the choice values are kept.
			m_Controls.ClearControls();
		}

		public override void Configure(Control parent)
		{
		}

		/// <summary>
		/// Access to readonly collection of values. The values themself can be
		/// manipulated.
		/// </summary>
		public IList Choices
		{
			get { return m_Controls; }
		}

		/// <summary>
		/// Access to the values itself. The list can be manipulated.
		/// </summary>
		public IList ChoiceValues
		{
			get { return m_Controls.Values; }
		}

		/// <summary>
		/// Retrieves the control dependent value from the specified value, which
		/// might not form a direct object but rather a string. The controls items
		/// will be enumerated to retrieve the specified value.
		/// </summary>
        /// <param name="control">The control.</param>
		/// <param name="value">The value which representation is required.</param>
		/// <returns>The control dependent value.</returns>
		public object GetControlValue(Control control, object value)
		{
			try
			{
				ComboBox comboBox = control as ComboBox;
				if (comboBox == null)
				{
					Trace.WriteLine( "FieldTypeList.GetControlValue: control is not a ComboBox.", "2.LOGSEV" );
					return null;
				}

				if (comboBox.Items.Count > 0)
				{
					int foundItemIndex = FindItem( comboBox, value );
					if (foundItemIndex >= 0)
					{
						return comboBox.Items[ foundItemIndex ];
					}
				}
			}
			catch
			{}
			return null;
		}

		/// <summary>
		/// Find the index of the value in the given combo box.
		/// This method will consider both a pure value match, and a conversion to a string match.
		/// </summary>
		/// <param name="comboBox">ComboBox to be searched.</param>
		/// <param name="value">Value to search for.</param>
		/// <returns>Index of the value in the ComboBox, -1 if value isn't found.</returns>
		internal static int FindItem(ComboBox comboBox, object value)
		{
			if (value == null)
			{
				return -1;
			}

			//try a plain comparison first
			int foundItemIndex = comboBox.Items.IndexOf( value );
			if (foundItemIndex >= 0)
			{
				return foundItemIndex;
			}

			//try using string conversion
			string sValue = GetStringValue( value );
			foundItemIndex = 0;
			foreach (object item in comboBox.Items)
			{
				string sItem = GetStringValue( item );
                // Falls back to comparing text without case in the current culture, for example
                // "yes" matches "YES". IndexingPair items compare by their Value.
                if (sItem.Equals(sValue, StringComparison.CurrentCultureIgnoreCase))
				{
					return foundItemIndex;
				}
				foundItemIndex++;
			}
			return -1;
		}

		internal static string GetStringValue(object value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			// IndexingPair items are matched on their Value, not on their display text.
			if (value is IndexingPair)
			{
				value = (value as IndexingPair).Value;
				if (value == null)
				{
					return string.Empty;
				}
			}
			return value.ToString();
		}
	}
}
