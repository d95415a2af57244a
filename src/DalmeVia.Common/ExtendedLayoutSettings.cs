namespace DalmeVia.Common
{
	using System;

	using DalmeVia.Common;

	/// <summary>
	/// LookupAddressLayoutSettings Layout Settings (serializable)
	/// </summary>
	[Serializable]
	public class LookupAddressLayoutSettings : ControlLayoutSettings
	{

		private bool fieldSpecificLayout = false;
		private bool fieldSpecificColors = false;


		/// <summary>
		/// Gets or sets a value indicating whether field specific layout.
		/// </summary>
		/// <value>
		/// <c>true</c> if field specific layout; otherwise, <c>false</c>.
		/// </value>
		public bool FieldSpecificLayout
		{
			get
			{
				return this.fieldSpecificLayout;
			}
			set
			{
				this.fieldSpecificLayout = value;
				// The notification is raised on every assignment, even when the new value equals
				// the old one.
				this.SendPropertyChanged("FieldSpecificLayout");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether field specific Colors.
		/// </summary>
		/// <value>
		/// <c>true</c> if field specific Colors; otherwise, <c>false</c>.
		/// </value>
		public bool FieldSpecificColors
		{
			get
			{
				return this.fieldSpecificColors;
			}
			set
			{
				this.fieldSpecificColors = value;
				this.SendPropertyChanged("FieldSpecificColors");
			}
		}

		/// <summary>
		/// Settings for font of field name.
		/// </summary>
		/// <value>
		/// The font of the field name.
		/// </value>
		public FontSettings FieldNameFontSettings { get; set; }


		/// <summary>
		/// Settings for font of field control.
		/// </summary>
		/// <value>
		/// The font of the field control.
		/// </value>
		public FontSettings FieldControlFontSettings { get; set; }

		/// <summary>
		/// Uniones <see cref="T:DalmeVia.Common.FieldMargin" />
		/// </summary>
		/// <value>
		/// The Margin.
		/// </value>
		public FieldMargin FieldMargin { get; set; }

		/// <summary>
		/// Forecolor for selected items (ARGB).
		/// </summary>
		/// <value>
		/// The forecolor of the selected items.
		/// </value>
		public string FieldForecolorSelected
		{
			get
			{
				return this.fieldForecolorSelected;
			}
			set
			{
				this.fieldForecolorSelected = value;
				this.SendPropertyChanged("FieldForecolorSelected");
			}
		}

		/// <summary>
		/// Colours are stored as "#AARRGGBB" strings. The first pair is the alpha channel, and FF
		/// means fully opaque.
		/// </summary>
		private string fieldForecolorSelected = "#FFFFFFFF";

		/// <summary>
		/// Backcolor for selected items (ARGB).
		/// </summary>
		/// <value>
		/// The backcolor of the selected items.
		/// </value>
		public string FieldBackcolorSelected
		{
			get
			{
				return this.fieldBackcolorSelected;
			}
			set
			{
				this.fieldBackcolorSelected = value;
				this.SendPropertyChanged("FieldBackcolorSelected");
			}
		}

		private string fieldBackcolorSelected = "#FFFF8000";

		/// <summary>
		/// Forecolor for unselected items (ARGB).
		/// </summary>
		/// <value>
		/// The forecolor of the unselected items.
		/// </value>
		public string FieldForecolorUnselected
		{
			get
			{
				return this.fieldForecolorUnselected;
			}
			set
			{
				this.fieldForecolorUnselected = value;
				this.SendPropertyChanged("FieldForecolorUnselected");
			}
		}

		private string fieldForecolorUnselected = "#FF000000";

		/// <summary>
		/// Backcolor for unselected items (ARGB).
		/// </summary>
		/// <value>
		/// The backcolor of the unselected items.
		/// </value>
		public string FieldBackcolorUnselected
		{
			get
			{
				return this.fieldBackcolorUnselected;
			}
			set
			{
				this.fieldBackcolorUnselected = value;
				this.SendPropertyChanged("FieldBackcolorUnselected");
			}
		}

		private string fieldBackcolorUnselected = "#FFFFCF9F";

		/// <summary>
		/// Gets or sets the value, whether the [FieldName] is above the Control.
		/// </summary>
		/// <value>
		/// <c>true</c>, if the [FieldName] is above the control; otherwise <c>false</c>.
		/// </value>
		public bool FieldNameAboveControl
		{
			get
			{
				return this.fieldNameAboveControl;
			}
			set
			{
				this.fieldNameAboveControl = value;
				this.SendPropertyChanged("FieldNameAboveControl");
			}
		}

		private bool fieldNameAboveControl = true;

		/// <summary>
		/// Gets or sets the value, whether the [FieldName] inside <see cref="T:DalmeVia.Module.FlexSearch.Controls.FieldGroup" /> is displayed or not.
		/// </summary>
		/// <value>
		/// <c>true</c> if [FieldName] is hidden, otherwise <c>false</c>.
		/// </value>
		public bool FieldNameHidden { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		public LookupAddressLayoutSettings()
		{
			// The nested settings are created here so that Clone and CopyFrom can call into them
			// without null checks on a freshly built instance.
			this.FieldNameFontSettings = new FontSettings();
			this.FieldControlFontSettings = new FontSettings();
			this.FieldMargin = new FieldMargin();
			// Lookup controls start with a layout raster height of 2. RowLayoutSettings and
			// TextLayoutSettings do not set a height here.
			this.LayoutRaster.Height = 2;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A deep indenpendent copy of this instance.</returns>
		public override ControlLayoutSettings Clone()
		{
			// The constructor runs before the initializer, so LayoutRaster.Height is first set to
			// 2. LayoutRaster is then replaced by a clone of the source raster, so the source's
			// height is what ends up in the copy.
			return new LookupAddressLayoutSettings()
			{
				FieldSpecificLayout = this.FieldSpecificLayout,
				FieldSpecificColors = this.FieldSpecificColors,
				LayoutRaster = this.LayoutRaster.Clone(),
				FieldNameFontSettings = this.FieldNameFontSettings.Clone(),
				FieldControlFontSettings = this.FieldControlFontSettings.Clone(),
				FieldMargin = this.FieldMargin.Clone(),
				FieldBackcolorSelected = this.FieldBackcolorSelected,
				FieldForecolorSelected = this.FieldForecolorSelected,
				FieldBackcolorUnselected = this.FieldBackcolorUnselected,
				FieldForecolorUnselected = this.FieldForecolorUnselected,
				FieldNameAboveControl = this.FieldNameAboveControl,
				FieldNameHidden = this.FieldNameHidden,
				TabOrder = this.TabOrder
			};
		}

		/// <summary>
		/// Copies from a Base Class Instance into this Instance.
		/// </summary>
		/// <param name="cs">The ControlLayoutSettings from which to Copy.</param>
		public override void CopyFrom(ControlLayoutSettings cs)
		{
			// The source must be a LookupAddressLayoutSettings. The "as" cast yields null for any
			// other type, and the next line then throws a NullReferenceException.
			LookupAddressLayoutSettings c = cs as LookupAddressLayoutSettings;
			// Nested settings are copied into the existing objects instead of being replaced.
			// Anything already holding this instance's LayoutRaster, fonts or margin keeps the
			// same objects and sees the new values.
			this.LayoutRaster.CopyFrom(c.LayoutRaster);
			this.FieldNameFontSettings.CopyFrom(c.FieldNameFontSettings);
			this.FieldControlFontSettings.CopyFrom(c.FieldControlFontSettings);
			this.FieldMargin.CopyFrom(c.FieldMargin);
			// Each of these assignments goes through a property setter. A full copy therefore
			// raises one property-changed notification per property, including properties whose
			// value did not change.
			this.FieldSpecificLayout = c.FieldSpecificLayout;
			this.FieldSpecificColors = c.FieldSpecificColors;
			this.FieldBackcolorSelected = c.FieldBackcolorSelected;
			this.FieldBackcolorUnselected = c.FieldBackcolorUnselected;
			this.FieldForecolorSelected = c.FieldForecolorSelected;
			this.FieldForecolorUnselected = c.FieldForecolorUnselected;
			this.FieldNameAboveControl = c.FieldNameAboveControl;
			this.FieldNameHidden = c.FieldNameHidden;
			this.TabOrder = c.TabOrder;
		}
	}

	/// <summary>
	/// LookupListLayoutSettings (serializable)
	/// </summary>
	[Serializable]
	public class LookupListLayoutSettings : ControlLayoutSettings
	{

		private bool fieldSpecificLayout = false;
		private bool fieldSpecificColors = false;
		/// <summary>
		/// Unlike in LookupAddressLayoutSettings, FieldNameHidden here has a backing field, so
		/// changes to it are announced to the user interface.
		/// </summary>
		private bool fieldNameHidden = false;
		private bool subFieldNamesHidden = false;

		/// <summary>
		/// ControlOrganizerGridField Name.
		/// </summary>
		/// <value>
		/// The ControlOrganizerGridField name.
		/// </value>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether field specific layout.
		/// </summary>
		/// <value>
		/// <c>true</c> if field specific layout; otherwise, <c>false</c>.
		/// </value>
		public bool FieldSpecificLayout
		{
			get
			{
				return this.fieldSpecificLayout;
			}
			set
			{
				this.fieldSpecificLayout = value;
				this.SendPropertyChanged("FieldSpecificLayout");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether field specific Colors.
		/// </summary>
		/// <value>
		/// <c>true</c> if field specific Colors; otherwise, <c>false</c>.
		/// </value>
		public bool FieldSpecificColors
		{
			get
			{
				return this.fieldSpecificColors;
			}
			set
			{
				this.fieldSpecificColors = value;
				this.SendPropertyChanged("FieldSpecificColors");
			}
		}

		/// <summary>
		/// Settings for font of field name.
		/// </summary>
		/// <value>
		/// The font of the field name.
		/// </value>
		public FontSettings FieldNameFontSettings { get; set; }

		/// <summary>
		/// Settings for font of field control.
		/// </summary>
		/// <value>
		/// The font of the field control.
		/// </value>
		public FontSettings FieldControlFontSettings { get; set; }

		/// <summary>
		/// Uniones <see cref="T:DalmeVia.Common.FieldMargin" />
		/// </summary>
		/// <value>
		/// The Margin.
		/// </value>
		public FieldMargin FieldMargin { get; set; }

		/// <summary>
		/// Forecolor for selected items (ARGB).
		/// </summary>
		/// <value>
		/// The forecolor of the selected items.
		/// </value>
		public string FieldForecolorSelected
		{
			get
			{
				return this.fieldForecolorSelected;
			}
			set
			{
				this.fieldForecolorSelected = value;
				this.SendPropertyChanged("FieldForecolorSelected");
			}
		}

		private string fieldForecolorSelected = "#FFFFFFFF";

		/// <summary>
		/// Backcolor for selected items (ARGB).
		/// </summary>
		/// <value>
		/// The backcolor of the selected items.
		/// </value>
		public string FieldBackcolorSelected
		{
			get
			{
				return this.fieldBackcolorSelected;
			}
			set
			{
				this.fieldBackcolorSelected = value;
				this.SendPropertyChanged("FieldBackcolorSelected");
			}
		}

		private string fieldBackcolorSelected = "#FFFF8000";

		/// <summary>
		/// Forecolor for unselected items (ARGB).
		/// </summary>
		/// <value>
		/// The forecolor of the unselected items.
		/// </value>
		public string FieldForecolorUnselected
		{
			get
			{
				return this.fieldForecolorUnselected;
			}
			set
			{
				this.fieldForecolorUnselected = value;
				this.SendPropertyChanged("FieldForecolorUnselected");
			}
		}

		private string fieldForecolorUnselected = "#FF000000";

		/// <summary>
		/// Backcolor for unselected items (ARGB).
		/// </summary>
		/// <value>
		/// The backcolor of the unselected items.
		/// </value>
		public string FieldBackcolorUnselected
		{
			get
			{
				return this.fieldBackcolorUnselected;
			}
			set
			{
				this.fieldBackcolorUnselected = value;
				this.SendPropertyChanged("FieldBackcolorUnselected");
			}
		}

		private string fieldBackcolorUnselected = "#FFFFCF9F";

		/// <summary>
		/// Gets or sets the value, whether the [FieldName] is above the Control.
		/// </summary>
		/// <value>
		/// <c>true</c>, if the [FieldName] is above the control; otherwise <c>false</c>.
		/// </value>
		public bool FieldNameAboveControl
		{
			get
			{
				return this.fieldNameAboveControl;
			}
			set
			{
				this.fieldNameAboveControl = value;
				this.SendPropertyChanged("FieldNameAboveControl");
			}
		}

		private bool fieldNameAboveControl = true;

		/// <summary>
		/// Gets or sets the value, whether the [FieldName] inside <see cref="T:DalmeVia.Module.FlexSearch.Controls.FieldGroup" /> is displayed or not.
		/// </summary>
		/// <value>
		/// <c>true</c> if [FieldName] is hidden, otherwise <c>false</c>.
		/// </value>
		public bool FieldNameHidden
		{
			get
			{
				return this.fieldNameHidden;
			}
			set
			{
				this.fieldNameHidden = value;
				this.SendPropertyChanged("FieldNameHidden");
			}
		}

		/// <summary>
		/// Gets or sets the value, whether the [FieldName] inside ControlOrganizerGridField of a FieldGroup or SubGridField is displayed or not.
		/// </summary>
		/// <value>
		/// <c>true</c> if [FieldName] is hidden, otherwise <c>false</c>.
		/// </value>
		public bool SubFieldNamesHidden
		{
			get
			{
				return this.subFieldNamesHidden;
			}
			set
			{
				this.subFieldNamesHidden = value;
				// This flag applies to field names of nested grid fields. It is independent of
				// FieldNameHidden, which covers the field's own name.
				this.SendPropertyChanged("SubFieldNamesHidden");
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public LookupListLayoutSettings()
		{
			this.FieldNameFontSettings = new FontSettings();
			this.FieldControlFontSettings = new FontSettings();
			this.FieldMargin = new FieldMargin();
			// List lookups share the address lookup default raster height of 2.
			this.LayoutRaster.Height = 2;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A deep indenpendent copy of this instance.</returns>
		public override ControlLayoutSettings Clone()
		{
			// The constructor's raster height of 2 is overwritten when LayoutRaster is replaced by
			// the clone of the source raster.
			return new LookupListLayoutSettings()
			{
				Name = this.Name,
				FieldSpecificLayout = this.FieldSpecificLayout,
				FieldSpecificColors = this.FieldSpecificColors,
				LayoutRaster = this.LayoutRaster.Clone(),
				FieldNameFontSettings = this.FieldNameFontSettings.Clone(),
				FieldControlFontSettings = this.FieldControlFontSettings.Clone(),
				FieldMargin = this.FieldMargin.Clone(),
				FieldBackcolorSelected = this.FieldBackcolorSelected,
				FieldForecolorSelected = this.FieldForecolorSelected,
				FieldBackcolorUnselected = this.FieldBackcolorUnselected,
				FieldForecolorUnselected = this.FieldForecolorUnselected,
				FieldNameAboveControl = this.FieldNameAboveControl,
				FieldNameHidden = this.FieldNameHidden,
				SubFieldNamesHidden = this.subFieldNamesHidden,
				TabOrder = this.TabOrder
			};
		}

		/// <summary>
		/// Copies from a Base Class Instance into this Instance.
		/// </summary>
		/// <param name="cs">The ControlLayoutSettings from which to Copy.</param>
		public override void CopyFrom(ControlLayoutSettings cs)
		{
			// The source must be a LookupListLayoutSettings. Any other type leaves c null, and the
			// next line throws a NullReferenceException.
			LookupListLayoutSettings c = cs as LookupListLayoutSettings;
			this.Name = c.Name;
			// Nested objects are updated in place, so references held elsewhere to this instance's
			// raster, fonts and margin remain valid.
			this.LayoutRaster.CopyFrom(c.LayoutRaster);
			this.FieldNameFontSettings.CopyFrom(c.FieldNameFontSettings);
			this.FieldControlFontSettings.CopyFrom(c.FieldControlFontSettings);
			this.FieldMargin.CopyFrom(c.FieldMargin);
			// Every assignment below raises its own property-changed notification.
			this.FieldSpecificLayout = c.FieldSpecificLayout;
			this.FieldSpecificColors = c.FieldSpecificColors;
			this.FieldBackcolorSelected = c.FieldBackcolorSelected;
			this.FieldBackcolorUnselected = c.FieldBackcolorUnselected;
			this.FieldForecolorSelected = c.FieldForecolorSelected;
			this.FieldForecolorUnselected = c.FieldForecolorUnselected;
			this.FieldNameAboveControl = c.FieldNameAboveControl;
			this.FieldNameHidden = c.FieldNameHidden;
			this.SubFieldNamesHidden = c.SubFieldNamesHidden;
			this.TabOrder = c.TabOrder;
		}
	}


	/// <summary>
	/// RowLayoutSettings (serializable) for ControlOrganizerGrid
	/// </summary>
	[Serializable]
	public class RowLayoutSettings : ControlLayoutSettings
	{
		/// <summary>
		/// ControlOrganizerGridField Height in User Interface.
		/// </summary>
		/// <value>
		/// The Height in User Interface.
		/// </value>
		public string Height { get; set; }

		public bool fixedHeight = false;

		/// <summary>
		/// Gets or sets a value indicating whether the row is displayed with a fixed height.
		/// </summary>
		/// <value>
		///   <c>true</c> if fixed; otherwise, <c>false</c>.
		/// </value>
		public bool FixedHeight
		{
			get
			{
				return this.fixedHeight;
			}
			set
			{
				// Unlike the other settings in this file, this setter raises no property-changed
				// notification.
				this.fixedHeight = value;
			}
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name of the row.
		/// </value>
		public string Name { get; set; } = "";

		/// <summary>
		/// Gets or sets the size in pixel.
		/// </summary>
		/// <value>
		/// The size in pixel.
		/// </value>
		public int Pixel { get; set; } = 50;
		/// <summary>
		/// Gets or sets the minimum height.
		/// </summary>
		/// <value>
		/// The minimum height.
		/// </value>
		public int MinHeight { get; set; } = 20;


		/// <summary>
		/// Constructor
		/// </summary>
		public RowLayoutSettings()
		{
			// Height is kept as text so it can hold "Auto" as well as other values. A new row
			// therefore starts with Height "Auto", a Pixel size of 50 and a MinHeight of 20.
			this.Height = "Auto";
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>A deep indenpendent copy of this instance.</returns>
		public override ControlLayoutSettings Clone()
		{
			// The raster is cloned so the copy and the original can change their grid placement
			// independently.
			return new RowLayoutSettings()
			{
				LayoutRaster = this.LayoutRaster.Clone(),
				Height = this.Height,
				FixedHeight = this.FixedHeight,
				Pixel = this.Pixel,
				MinHeight = this.MinHeight
			};
		}

		/// <summary>
		/// Copies from a Base Class Instance into this Instance.
		/// </summary>
		/// <param name="cs">The ControlLayoutSettings from which to Copy.</param>
		public override void CopyFrom(ControlLayoutSettings cs)
		{
			// The source must be a RowLayoutSettings. The "as" cast gives null for any other type,
			// and the next line then throws.
			RowLayoutSettings c = cs as RowLayoutSettings;
			// The raster is copied into the existing object so that references to this row's
			// raster stay valid.
			this.LayoutRaster.CopyFrom(c.LayoutRaster);
			this.Height = c.Height;
			this.FixedHeight = c.FixedHeight;
			this.Pixel = c.Pixel;
			this.MinHeight = c.MinHeight;
		}
	}

	/// <summary>
	/// TextLayoutSettings (serializable)
	/// </summary>
	[Serializable]
	public class TextLayoutSettings : ControlLayoutSettings
	{

		private bool fieldSpecificLayout = false;
		private bool fieldSpecificColors = false;

		/// <summary>
		/// Gets or sets a value indicating whether field specific layout.
		/// </summary>
		/// <value>
		/// <c>true</c> if field specific layout; otherwise, <c>false</c>.
		/// </value>
		public bool FieldSpecificLayout
		{
			get
			{
				return this.fieldSpecificLayout;
			}
			set
			{
				this.fieldSpecificLayout = value;
				this.SendPropertyChanged("FieldSpecificLayout");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether field specific Colors.
		/// </summary>
		/// <value>
		/// <c>true</c> if field specific Colors; otherwise, <c>false</c>.
		/// </value>
		public bool FieldSpecificColors
		{
			get
			{
				return this.fieldSpecificColors;
			}
			set
			{
				this.fieldSpecificColors = value;
				this.SendPropertyChanged("FieldSpecificColors");
			}
		}

		/// <summary>
		/// Settings for font of the text.
		/// </summary>
		/// <value>
		/// The font of the text.
		/// </value>
		public FontSettings FontSettings { get; set; }

		/// <summary>
		/// Uniones <see cref="T:DalmeVia.Common.FieldMargin" />
		/// </summary>
		/// <value>
		/// The Margin.
		/// </value>
		public FieldMargin Margin { get; set; }

		/// <summary>
		/// Forecolor of the text (ARGB).
		/// </summary>
		/// <value>
		/// The forecolor of the text.
		/// </value>
		public string Forecolor
		{
			get
			{
				return this.forecolor;
			}
			set
			{
				this.forecolor = value;
				this.SendPropertyChanged("Forecolor");
			}
		}

		/// <summary>
		/// The default text colours use the "#AARRGGBB" form with a fully opaque alpha of FF.
		/// </summary>
		private string forecolor = "#FF000000";

		/// <summary>
		/// Backcolor of the text (ARGB).
		/// </summary>
		/// <value>
		/// The backcolor of the text.
		/// </value>
		public string Backcolor
		{
			get
			{
				return this.backcolor;
			}
			set
			{
				this.backcolor = value;
				this.SendPropertyChanged("Backcolor");
			}
		}

		private string backcolor = "#FFFFCF9F";


		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>
		/// The text.
		/// </value>
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
				this.SendPropertyChanged("Text");
			}
		}

		/// <summary>
		/// The text starts as an empty string rather than null, so a new setting can be bound and
		/// displayed without a null check.
		/// </summary>
		private string text = "";

		/// <summary>
		/// Name of text
		/// </summary>
		/// <value>
		/// The name of text.
		/// </value>
		public string Name { get; set; } = "";

		/// <summary>
		/// Method TextLayoutSettings
		/// </summary>
		public TextLayoutSettings()
		{
			// The base backing field is assigned directly, so every text setting starts with a
			// LayoutRaster of its own, before fonts and margin are created.
			this.layoutRaster = new LayoutRaster();
			// Font and margin objects are created up front because Clone and CopyFrom call into
			// them unconditionally.
			this.FontSettings = new FontSettings();
			this.Margin = new FieldMargin();
		}

		/// <summary>
		/// Method Clone
		/// </summary>
		/// <returns>
		/// Method returns:
		/// Type: ControlLayoutSettings
		/// </returns>
		public override ControlLayoutSettings Clone()
		{
			// Text settings carry Visible over to the copy. Fonts, margin and raster are cloned so
			// that the copy shares no nested objects with this instance.
			return new TextLayoutSettings()
			{
				FieldSpecificLayout = this.FieldSpecificLayout,
				FieldSpecificColors = this.FieldSpecificColors,
				LayoutRaster = this.LayoutRaster.Clone(),
				FontSettings = this.FontSettings.Clone(),
				Margin = this.Margin.Clone(),
				Backcolor = this.Backcolor,
				Forecolor = this.Forecolor,
				Text = this.Text,
				Name = this.Name,
				Visible = this.Visible
			};
		}

		/// <summary>
		/// Method CopyFrom
		/// </summary>
		/// <param name="cs">Parameter CopyFrom</param>
		public override void CopyFrom(ControlLayoutSettings cs)
		{
			// The source must be a TextLayoutSettings. Any other type leaves c null, and the next
			// line throws a NullReferenceException.
			TextLayoutSettings c = cs as TextLayoutSettings;
			// Nested settings are updated in place. Bindings or references to this instance's
			// raster, font and margin objects therefore stay attached.
			this.LayoutRaster.CopyFrom(c.LayoutRaster);
			this.FontSettings.CopyFrom(c.FontSettings);
			this.Margin.CopyFrom(c.Margin);
			// Every setter used from here on, except Name and Visible, raises a property-changed
			// notification.
			this.FieldSpecificLayout = c.FieldSpecificLayout;
			this.FieldSpecificColors = c.FieldSpecificColors;
			this.Backcolor = c.Backcolor;
			this.Forecolor = c.Forecolor;
			this.Text = c.Text;
			this.Name = c.Name;
			this.Visible = c.Visible;
		}


	}




}
