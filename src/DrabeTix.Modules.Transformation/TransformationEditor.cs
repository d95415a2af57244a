/*
 * Windows Forms editor for TransformationSettings. Configure receives the settings object and
 * checks the radio buttons matching its Target and Objects values. Each handler then writes user
 * changes straight back into that same object, and Save returns it. Configure must run before the
 * control's Load event, because Load binds the text box and the wiring control to the stored
 * settings.
 */
using System;
using System.Windows.Forms;

using DrabeTix.Data.Xml;
using DrabeTix.Runtime;

namespace DrabeTix.Modules.Transformation
{
	/// <summary>
	/// Implements the user interface part of a <see cref="DrabeTix.Modules.Transformation.TransformationEditor"/>
	/// component.
	/// </summary>
	public partial class TransformationEditor : UserControl, IComponentDesigner
	{
		public TransformationEditor()
		{
			InitializeComponent();

			// When wiring is disabled globally, the wiring tab is removed rather than hidden.
			if (!SystemConfiguration.WiringEnabled)
				tabControl.TabPages.Remove(tabPageWiring);
		}

		// constructional elements

		private TransformationSettings transfoSettings;

		// implementation

		public void Configure(object settings, SettingsContext context)
		{
			// The editor edits this object in place and Save returns it. Checking buttons below
			// raises CheckedChanged, which writes the same values back; the setters ignore equal
			// values, so no change notification results.
			this.transfoSettings = settings as TransformationSettings;

			// configure target orientation radio buttons (this is not possible in actual designer)
			SetTargetRadioButtons();
			// some for object radio buttons
			SetObjectsRadioButtons();
		}

		public object Save()
		{
			return transfoSettings;
		}

		bool IComponentDesigner.Validate()
		{
			// Delegates to Control.Validate, which validates the focused child control.
			return this.Validate();
		}

		#region handlers

		/// <summary>
		/// The binding is created on Load, after Configure has stored the settings.
		/// </summary>
		private void TransformationEditor_Load(object sender, EventArgs e)
		{
			// create bindings
			textBoxVariant.DataBindings.Add("Text", transfoSettings, "TargetVariant");

			// bind to wiring control
			argumentsControl.Settings = transfoSettings;
		}

		/// <summary>
		/// CheckedChanged fires on unchecking too, and this handler does not test Checked. The
		/// result relies on the newly checked button raising its event after its unchecked sibling.
		/// </summary>
		private void radioButtonOriginal_CheckedChanged(object sender, EventArgs e)
		{
			transfoSettings.Target = TargetOrientation.Original;
		}

		private void radioButtonUpright_CheckedChanged(object sender, EventArgs e)
		{
			transfoSettings.Target = TargetOrientation.Upright;
		}

		private void radioButtonVariant_CheckedChanged(object sender, EventArgs e)
		{
			transfoSettings.Target = TargetOrientation.Variant;
		}

		private void textBoxVariant_TextChanged(object sender, EventArgs e)
		{
			// Duplicates the data binding added on Load; the setter ignores equal values, so the
			// two paths do not loop.
			transfoSettings.TargetVariant = textBoxVariant.Text;
		}

		private void radioButtonImageAndZones_CheckedChanged(object sender, System.EventArgs e)
		{
			transfoSettings.Objects = ObjectsOfTransformation.ImagesAndZones;
		}

		private void radioButtonOnlyImage_CheckedChanged(object sender, System.EventArgs e)
		{
			transfoSettings.Objects = ObjectsOfTransformation.OnlyImages;
		}

		private void radioButtonOnlyZones_CheckedChanged(object sender, System.EventArgs e)
		{
			transfoSettings.Objects = ObjectsOfTransformation.OnlyZones;
		}

		#endregion handlers

		// provide radio buttons with ability to enable/disable additional editings (not possible in designer)
		private void SetTargetRadioButtons()
		{
			// A Target value outside these cases leaves all three buttons unchecked.
			switch (transfoSettings.Target)
			{
				case TargetOrientation.Original:
					radioButtonOriginal.Checked = true;
					break;

				case TargetOrientation.Upright:
					radioButtonUpright.Checked = true;
					break;

				case TargetOrientation.Variant:
					radioButtonVariant.Checked = true;
					break;
			}
		}

		/// <summary>
		/// As with the target buttons, an unlisted Objects value leaves all three unchecked.
		/// </summary>
		private void SetObjectsRadioButtons()
		{
			switch (transfoSettings.Objects)
			{
				case ObjectsOfTransformation.ImagesAndZones:
					radioButtonImageAndZones.Checked = true;
					break;

				case ObjectsOfTransformation.OnlyImages:
					radioButtonOnlyImage.Checked = true;
					break;

				case ObjectsOfTransformation.OnlyZones:
					radioButtonOnlyZones.Checked = true;
					break;
			}
		}
	}
}
