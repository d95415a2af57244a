/*
 * Holds the display settings of one field and implements IPresentationProperties. A new instance
 * shows a visible TextBox with fresh combo box, lookup list and layout settings. The ControlType
 * setter turns undefined values into TextBox.
 */
using System;

namespace DalmeVia.Common
{
	[Serializable]
	public class PresentationProperties : IPresentationProperties
	{
		public PresentationProperties()
		{
			ComboBoxSettings = new ComboBoxSettings();

			ControlType = ControlType.TextBox;
			Layout = new FieldLayoutSettings();
			LookupListSettings = new LookupListSettings();
			Visible = true;
		}

		public PresentationProperties(string label, bool readOnly, ControlType controlType) : this()
		{
			Label = label;
			ReadOnly = readOnly;
            // Writes the field directly, so this constructor skips the setter's check for
            // undefined values.
            this.controlType = controlType;
		}

		public ControlLayoutSettings Layout { get; set; }

		public string Label { get; set; }

		public bool ReadOnly { get; set; }

		public int TabOrder { get; set; }

		public bool Visible { get; set; }

		public bool DisplayInSeparateLine { get; set; }

        public string CheckSumField { get; set; }

        private ControlType controlType;

        public ControlType ControlType
        {
            get { return controlType; }
            set
            {
                // A cast number with no enumeration member, e.g. (ControlType)999, is stored as
                // TextBox.
                if (Enum.IsDefined(typeof(ControlType), value))
                {
                    this.controlType = value;
                }
                else
                {
                    this.controlType = ControlType.TextBox;
                }
            }
        }

        public ComboBoxSettings ComboBoxSettings { get; set; }

        public LookupListSettings LookupListSettings { get; set; }

        public bool HideTableIfNoPO { get; set; }
    }
}
