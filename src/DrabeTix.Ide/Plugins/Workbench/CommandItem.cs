/*
 * Describes a toolbar or menu command as plain data: name, key, images, enabled and checked state,
 * shortcut, separator flag, tag, category and a list. The command lives apart from the
 * Infragistics tool that shows it. A handler is attached only through a constructor. Clicked and
 * ValueChanged have the signatures of the toolbar tool's events and turn them into that handler's
 * Click call. The call passes CommandItemEventArgs holding the item's key and a payload, which is
 * Tag for a click or the selected value for a ComboBox item. Every property setter only stores its
 * value, so nothing here pushes changes back to a toolbar tool.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Ide.Plugins.Workbench 
{
	/// <summary>
	/// Event data passed to a CommandItem handler, built fresh each time Click is raised.
	/// </summary>
	public class CommandItemEventArgs : EventArgs 
	{
		/// <summary>
		/// Payload: the item's Tag on a click, or the selected value when a ComboBox item's
		/// selection changes.
		/// </summary>
		public object Tag;
		/// <summary>
		/// Key of the raising item, read when the event is raised, so a later change to the item's
		/// Key does not alter args already delivered.
		/// </summary>
		public string Key;
		
		public CommandItemEventArgs(String key, object tag) : base() 
		{
			this.Tag = tag;
			this.Key = key;
		}
	}

	/// <summary>
	/// Describes a menu or toolbar command independently of the toolbar control. Clicked and
	/// ValueChanged are meant to be wired to the toolbar tool's events.
	/// </summary>
	public class CommandItem
	{
		private string name;
		private string tooltip;
		private object image;
		private object imageLarge;
		private bool enabled;
		private string key;
		/// <summary>
		/// Has no setter, so it is fixed once a constructor assigns it; Button unless the
		/// constructor takes a type.
		/// </summary>
		private CommandItemType type;
		/// <summary>
		/// Backs Checked.
		/// </summary>
		private bool state;
		private CheckBoxStyle checkStyle;
		private Shortcut shortcut;
		private bool separator;
		/// <summary>
		/// Null until assigned, and handed to handlers as the payload of every plain click.
		/// </summary>
		private object tag = null;
		/// <summary>
		/// Each constructor replaces this null with an empty list, so it is null afterwards only if
		/// List is set to null.
		/// </summary>
		private ArrayList list = null;
		private string category = null;
		private bool hasHandler = false;
		
		/// <summary>
		/// Private event, so a handler can only be attached through a constructor. Because of this,
		/// HasHandler never changes after construction.
		/// </summary>
		private event CommandItemEventHandler Click;
		private event CommandItemEventHandler ListValueChanged;

		public Form Form;

		/// <summary>
		/// Key defaults to the name when none is given. Every constructor starts the item enabled,
		/// with an empty List.
		/// </summary>
		public CommandItem(String name, CommandItemEventHandler eventHandler) {
			// Separator starts false in every constructor except the two that take a separator
			// flag.
			this.Separator = false;
			this.Name = name;
			this.Key = name;
			this.type = CommandItemType.Button;
			// A null handler is allowed; HasHandler then stays false and OnClick does nothing.
			if (eventHandler != null) {
				this.Click += eventHandler;
				this.hasHandler = true;
			}
			this.Enabled = true;
			this.list = new ArrayList();
		}
		/// <summary>
		/// The explicit key may differ from the displayed name; a null key gives handlers a null
		/// Key.
		/// </summary>
		public CommandItem(String name, String key, CommandItemEventHandler eventHandler) 
		{
			this.Separator = false;
			this.Name = name;
			this.Key = key;
			this.type = CommandItemType.Button;
			if (eventHandler != null) 
			{
				this.Click += eventHandler;
				this.hasHandler = true;
			}
			this.Enabled = true;
			this.list = new ArrayList();
		}

		public CommandItem(String name, CommandItemEventHandler eventHandler, object image) {
			this.Separator = false;
			this.Name = name;
			this.Key = name;
			this.Image = image;
			this.type = CommandItemType.Button;
			if (eventHandler != null) 
			{
				this.Click += eventHandler;
				this.hasHandler = true;
			}
			this.Enabled = true;
			this.list = new ArrayList();
		}

		public CommandItem(String name, String key, CommandItemEventHandler eventHandler, object image) 
		{
			this.Separator = false;
			this.Name = name;
			this.Key = key;
			this.Image = image;
			this.type = CommandItemType.Button;
			if (eventHandler != null) 
			{
				this.Click += eventHandler;
				this.hasHandler = true;
			}
			this.Enabled = true;
			this.list = new ArrayList();
		}
	 
		/// <summary>
		/// Overloads taking a CommandItemType are the only way to get anything but a Button, since
		/// Type has no setter.
		/// </summary>
		public CommandItem(String name, CommandItemEventHandler eventHandler, CommandItemType type, object image) 
		{
			this.Separator = false;
			this.Name = name;
			this.Key = name;
			this.type = type;
			this.Image = image;
			if (eventHandler != null) 
			{
				this.Click += eventHandler;
				this.hasHandler = true;
			}
			this.Enabled = true;
			this.list = new ArrayList();
		}

		public CommandItem(String name, CommandItemEventHandler eventHandler, CommandItemType type, object image, object imageLarge) 
		{
			this.Separator = false;
			this.Name = name;
			this.Key = name;
			this.type = type;
			this.Image = image;
			this.ImageLarge = imageLarge;
			if (eventHandler != null) 
			{
				this.Click += eventHandler;
				this.hasHandler = true;
			}
			this.Enabled = true;
			this.list = new ArrayList();
		}

		public CommandItem(String name, String key, CommandItemEventHandler eventHandler, CommandItemType type, object image)
		{
			this.Separator = false;
			this.Name = name;
			this.Key = key;
			this.type = type;
			this.Image = image;
			if (eventHandler != null) 
			{
				this.Click += eventHandler;
				this.hasHandler = true;
			}
			this.Enabled = true;
			this.list = new ArrayList();
		}

		public CommandItem(String name, String key, CommandItemEventHandler eventHandler, CommandItemType type, object image, object imageLarge)
		  
		{
			this.Separator = false;
			this.Name = name;
			this.Key = key;
			this.type = type;
			this.Image = image;
			this.ImageLarge = imageLarge;
			if (eventHandler != null) 
			{
				this.Click += eventHandler;
				this.hasHandler = true;
			}
			this.Enabled = true;
			this.list = new ArrayList();
		}

		/// <summary>
		/// This overload and the next one are the only ones that let Separator start true; the
		/// property can still change it later.
		/// </summary>
		public CommandItem(String name, CommandItemEventHandler eventHandler, CommandItemType type, object image, bool separator) 
		{
			this.Separator = separator;
			this.Name = name;
			this.Key = name;
			this.type = type;
			this.Image = image;
			if (eventHandler != null) 
			{
				this.Click += eventHandler;
				this.hasHandler = true;
			}
			this.Enabled = true;
			this.list = new ArrayList();
		}

		public CommandItem(String name, String key, CommandItemEventHandler eventHandler, CommandItemType type, object image, bool separator) 
		{
			this.Separator = separator;
			this.Name = name;
			this.Key = key;
			this.type = type;
			this.Image = image;
			if (eventHandler != null) 
			{
				this.Click += eventHandler;
				this.hasHandler = true;
			}
			this.Enabled = true;
			this.list = new ArrayList();
		}
		
		public CommandItem(String name, CommandItemEventHandler eventHandler, CommandItemType type) 
		{
			this.Separator = false;
			this.Name = name;
			this.Key = name;
			this.type = type;
			if (eventHandler != null) 
			{
				this.Click += eventHandler;
				this.hasHandler = true;
			}
			this.Enabled = true;
			this.list = new ArrayList();
		}

		public CommandItem(String name, String key, CommandItemEventHandler eventHandler, CommandItemType type) 
		{
			this.Separator = false;
			this.Name = name;
			this.Key = key;
			this.type = type;
			if (eventHandler != null) 
			{
				this.Click += eventHandler;
				this.hasHandler = true;
			}
			this.Enabled = true;
			this.list = new ArrayList();
		}

		/// <summary>
		/// Sends Tag as the payload. Drop-down selections send the selected value instead, see
		/// OnValueChanged.
		/// </summary>
		public void OnClick() 
		{
			// Nothing happens when no handler was attached. Enabled is not checked, so a disabled
			// item still raises Click when this is called directly.
			if (Click != null) 
			{
				Click(this, new CommandItemEventArgs(key, tag));
			}
		}

		public string Name 
		{
			get 
			{
				return name;
			}
			set 
			{
				name = value;
			}
		}
		
		public string Tooltip 
		{
			get 
			{
				return tooltip;
			}
			set 
			{
				tooltip = value;
			}
		}

		public object Image 
		{
			get 
			{
				return image;
			}
			set 
			{
				image = value;
			}
		}

		public object ImageLarge 
		{
			get 
			{
				return imageLarge;
			}
			set 
			{
				imageLarge = value;
			}
		}

		public bool Enabled 
		{
			get 
			{
				return enabled;
			}
			set 
			{
				enabled = value;
			}
		}

		/// <summary>
		/// No constructor sets this, so it keeps the enum's default value until assigned.
		/// </summary>
		public CheckBoxStyle CheckBoxStyle 
		{
			get 
			{
				return this.checkStyle;
			}
			set 
			{
				this.checkStyle = value;
			}
		}

		/// <summary>
		/// Setting this replaces the list the constructor created, so code holding the old
		/// reference keeps the old list.
		/// </summary>
		public ArrayList List 
		{
			get 
			{
				return list;
			}
			set 
			{
				list = value;
			}
		}

		/// <summary>
		/// OnClick and OnValueChanged read this when they raise Click, so changing it after
		/// construction changes the key handlers see.
		/// </summary>
		public string Key 
		{
			get 
			{
				return key;
			}
			set 
			{
				key = value;
			}
		}
		
		public bool HasHandler 
		{
			get 
			{
				return this.hasHandler;
			}
		}

		/// <summary>
		/// The sender and toolbar args are ignored, so every tool click raises Click with Tag as
		/// the payload.
		/// </summary>
		public void Clicked(object sender, ToolClickEventArgs e) 
		{
			OnClick();
		}

		/// <summary>
		/// Only DropDown items report a selection; every other type treats a value change as a
		/// plain click.
		/// </summary>
		public void ValueChanged(object sender, ToolEventArgs e) 
		{
			// The type fixed at construction picks the route. For example, a ComboBox item whose
			// selected ValueListItem has DataValue 5 raises Click with 5 in the args' Tag, while a
			// Button item sends its own Tag.
			if (this.type == CommandItemType.ComboBox) 
			{
				// A tool that is not a ComboBoxTool is ignored here.
				ComboBoxTool ctrl = e.Tool as ComboBoxTool;
				if (ctrl != null) 
				{
					// Value-list items carry their payload in DataValue; any other selected object
					// is passed on as it is.
					if (typeof(Infragistics.Win.ValueListItem).IsInstanceOfType(ctrl.SelectedItem)) 
					{
						this.OnValueChanged(((Infragistics.Win.ValueListItem)ctrl.SelectedItem).DataValue);
					} 
					else 
					{
						// A null SelectedItem fails the type test above and lands here, reaching
						// handlers as a null payload.
						this.OnValueChanged(ctrl.SelectedItem);
					}
				}	
			} 
			else 
			{
				// Any type other than ComboBox ends up here, including a ComboBox-typed tool
				// change raised for a non-ComboBox item.
				OnClick();
			}
		}

		/// <summary>
		/// Raises Click rather than a separate event. A handler of a drop-down item therefore gets
		/// the selected value where other items pass Tag.
		/// </summary>
		private void OnValueChanged(object selectedValue) 
		{
			// Same guard as OnClick: with no handler attached the selection is dropped.
			if (Click != null) 
			{
				Click(this, new CommandItemEventArgs(key, selectedValue));
			}
		}

		public CommandItemType Type 
		{
			get 
			{
				return type;
			}
		}

		/// <summary>
		/// Only stored; neither click path toggles it, so whoever handles Click or syncs the tool
		/// must update it.
		/// </summary>
		public bool Checked 
		{
			get 
			{
				return state;
			}
			set 
			{
				state = value;
			}
		}

		/// <summary>
		/// No constructor sets this, so it stays Shortcut.None until assigned.
		/// </summary>
		public Shortcut Shortcut 
		{
			get 
			{
				return shortcut;
			}
			set 
			{
				shortcut = value;
			}
		}

		public bool Separator 
		{
			get 
			{
				return separator;
			}
			set 
			{
				separator = value;
			}
		}
		
		/// <summary>
		/// ComboBox selections send the selected value and never this.
		/// </summary>
		public object Tag 
		{
			get 
			{
				return tag;
			}
			set 
			{
				tag = value;
			}
		}

		/// <summary>
		/// Null until assigned; no constructor sets it.
		/// </summary>
		public string Category 
		{
			get 
			{
				return category;
			}
			set 
			{
				category = value;
			}
		}
	}
}
