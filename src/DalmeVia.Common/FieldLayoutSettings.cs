/*
 * Layout for one field control: whether field-specific layout and colors apply, fonts for the name
 * label and the input control, margins, four colors for the selected and unselected states, label
 * placement and multiline. Clone builds an independent copy by cloning each nested object.
 * CopyFrom instead writes into the existing nested objects, so code already holding or observing
 * them sees the new values. Most setters raise PropertyChanged through the base class.
 */
using System;

namespace DalmeVia.Common
{
    [Serializable]
    public class FieldLayoutSettings : ControlLayoutSettings
    {
        private bool fieldSpecificLayout;
        private bool fieldSpecificColors;
        /// <summary>
        /// The color defaults come from the inherited LayoutSettingsConstants as color strings.
        /// </summary>
        private string fieldForecolorSelected = DEFAULT_FORECOLOR_SELECTED;
        private string fieldBackcolorSelected = DEFAULT_BACKCOLOR_SELECTED;
        private string fieldForecolorUnselected = DEFAULT_FORECOLOR_UNSELECTED;
        private string fieldBackcolorUnselected = DEFAULT_BACKCOLOR_UNSELECTED;

        private bool fieldNameAboveControl = true;

        /// <summary>
        /// The nested settings are created here because Clone and CopyFrom call into them without
        /// null checks; assigning null to any of them later makes both methods throw.
        /// </summary>
        public FieldLayoutSettings() : base()
        {
            FieldNameFontSettings = new FontSettings();
            FieldControlFontSettings = new FontSettings();
            FieldMargin = new FieldMargin();
        }

        /// <summary>
        /// Setters here and below raise PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool FieldSpecificLayout
        {
            get
            {
                return fieldSpecificLayout;
            }
            set
            {
                fieldSpecificLayout = value;
                SendPropertyChanged("FieldSpecificLayout");
            }
        }

        public bool FieldSpecificColors
        {
            get
            {
                return fieldSpecificColors;
            }
            set
            {
                fieldSpecificColors = value;
                SendPropertyChanged("FieldSpecificColors");
            }
        }

        public FontSettings FieldNameFontSettings { get; set; }

        public FontSettings FieldControlFontSettings { get; set; }

        public FieldMargin FieldMargin { get; set; }

        public string FieldForecolorSelected
        {
            get
            {
                return fieldForecolorSelected;
            }
            set
            {
                fieldForecolorSelected = value;
                SendPropertyChanged("FieldForecolorSelected");
            }
        }

        public string FieldBackcolorSelected
        {
            get
            {
                return fieldBackcolorSelected;
            }
            set
            {
                fieldBackcolorSelected = value;
                SendPropertyChanged("FieldBackcolorSelected");
            }
        }

        public string FieldForecolorUnselected
        {
            get
            {
                return fieldForecolorUnselected;
            }
            set
            {
                fieldForecolorUnselected = value;
                SendPropertyChanged("FieldForecolorUnselected");
            }
        }

        public string FieldBackcolorUnselected
        {
            get
            {
                return fieldBackcolorUnselected;
            }
            set
            {
                fieldBackcolorUnselected = value;
                SendPropertyChanged("FieldBackcolorUnselected");
            }
        }

        public bool FieldNameAboveControl
        {
            get
            {
                return fieldNameAboveControl;
            }
            set
            {
                fieldNameAboveControl = value;
                SendPropertyChanged("FieldNameAboveControl");
            }
        }


        /// <summary>
        /// FieldNameHidden and Multiline are plain auto-properties and raise no PropertyChanged.
        /// </summary>
        public bool FieldNameHidden { get; set; }

        public bool Multiline { get; set; }

        /// <summary>
        /// Nested objects are cloned while strings and flags are copied. Visible is not among the
        /// copied values, so the copy starts with Visible true. The initializer's setters raise
        /// PropertyChanged on the new object, which has no subscribers yet.
        /// </summary>
        public override ControlLayoutSettings Clone()
        {
            return new FieldLayoutSettings()
            {
                FieldSpecificLayout = this.FieldSpecificLayout,
                FieldSpecificColors = this.FieldSpecificColors,
                LayoutRaster = LayoutRaster.Clone(),
                FieldNameFontSettings = FieldNameFontSettings.Clone(),
                FieldControlFontSettings = FieldControlFontSettings.Clone(),
                FieldMargin = FieldMargin.Clone(),
                FieldBackcolorSelected = this.FieldBackcolorSelected,
                FieldForecolorSelected = this.FieldForecolorSelected,
                FieldBackcolorUnselected = this.FieldBackcolorUnselected,
                FieldForecolorUnselected = this.FieldForecolorUnselected,
                FieldNameAboveControl = this.FieldNameAboveControl,
                FieldNameHidden = this.FieldNameHidden,
                Multiline = Multiline,
                TabOrder = TabOrder
            };
        }

        public override void CopyFrom(ControlLayoutSettings cs)
        {
            // cs must be a FieldLayoutSettings. For any other type flc is null and the next line
            // throws NullReferenceException.
            FieldLayoutSettings flc = cs as FieldLayoutSettings;
            // Nested objects are updated in place rather than replaced. Each FontSettings.CopyFrom
            // raises eight events: four properties, each also raising "Text".
            LayoutRaster.CopyFrom(flc.LayoutRaster);
            FieldNameFontSettings.CopyFrom(flc.FieldNameFontSettings);
            FieldControlFontSettings.CopyFrom(flc.FieldControlFontSettings);
            FieldMargin.CopyFrom(flc.FieldMargin);
            FieldSpecificLayout = flc.FieldSpecificLayout;
            FieldSpecificColors = flc.FieldSpecificColors;
            FieldBackcolorSelected = flc.FieldBackcolorSelected;
            FieldBackcolorUnselected = flc.FieldBackcolorUnselected;
            FieldForecolorSelected = flc.FieldForecolorSelected;
            FieldForecolorUnselected = flc.FieldForecolorUnselected;
            FieldNameAboveControl = flc.FieldNameAboveControl;
            FieldNameHidden = flc.FieldNameHidden;
            // Visible is not copied and keeps its current value.
            Multiline = flc.Multiline;
            TabOrder = flc.TabOrder;
        }
    }
}
