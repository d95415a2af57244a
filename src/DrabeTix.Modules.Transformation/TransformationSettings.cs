using System.ComponentModel;
using System.Drawing;

using DrabeTix.Data.Xml;

namespace DrabeTix.Modules.Transformation
{
	// this class provide settings for the <see cref="DrabeTix.Modules.Transformation.Transformation"/>
	public class TransformationSettings : INotifyPropertyChanged
	{
		public TransformationSettings()
		{
		}

		// constructional elements

		protected TargetOrientation target;
		/// <summary>
		/// Used only when Target is Variant. If it is left empty, GetTransformationOfVariant
		/// returns null.
		/// </summary>
		protected string targetVariant = string.Empty;
		protected ObjectsOfTransformation objects;
		/// <summary>
		/// The processor also maps an empty value to this default.
		/// </summary>
		protected string inputImage = ImageVariantInstance.DefaultVariantName;
		/// <summary>
		/// Empty here means the processor substitutes the OCR image variant name on first use and
		/// stores it back.
		/// </summary>
		protected string outputImage = string.Empty;
		protected string inputText = string.Empty;
		protected string outputText = string.Empty;

		// implementation

		/// <summary>
		/// Specify the group of pages that should be transformed.
		/// </summary>
		public TargetOrientation Target
		{
			get { return target; }
			set
			{
				// Each setter notifies only on a real change. Bound controls that write back the
				// same value therefore do not trigger another round of notifications.
				if (target != value)
				{
					this.target = value;
					OnNotifyPropertyChanged("Target");
				}
			}
		}

		/// <summary>
		/// Specify the name of the variant in case the Target property is set
		///  to 'Variant'.
		/// </summary>
		public string TargetVariant
		{
			get { return targetVariant; }
			set
			{
				if (targetVariant != value)
				{
					this.targetVariant = value;
					OnNotifyPropertyChanged("TargetVariant");
				}
			}
		}

		/// <summary>
		/// Describes what images of a <see cref="DataPool"/>image pages are transformed.
		/// </summary>
		public ObjectsOfTransformation Objects
		{
			get { return objects; }
			set
			{
				if (objects != value)
				{
					this.objects = value;
					OnNotifyPropertyChanged("Objects");
				}
			}
		}

		/// <summary>
		/// Input image for the transformation.
		/// Empty string means default image is chosen.
		/// </summary>
		[Wiring(WiringDirection.In, "Image")]
		public string InputImage
		{
			get { return inputImage; }
			set
			{
				// Wiring attributes expose these names as image inputs and outputs to other
				// components.
				if (value != inputImage)
				{
					this.inputImage = value;
					OnNotifyPropertyChanged("InputImage");
				}
			}
		}

		/// <summary>
		/// Name of the produced target image.
		/// Empty string means default variant is chosen.
		/// </summary>
		[Wiring(WiringDirection.Out, "Image")]
		public string OutputImage
		{
			get { return outputImage; }
			set
			{
				if (value != outputImage)
				{
					this.outputImage = value;
					OnNotifyPropertyChanged("OutputImage");
				}
			}
		}

		/// <summary>
		/// Input text where the ocr text of input image is written to.
		/// </summary>
		[Wiring(WiringDirection.In, "Text")]
		public string InputText
		{
			get { return inputText; }
			set
			{
				if (value != inputText)
				{
					this.inputText = value;
					OnNotifyPropertyChanged("InputText");
				}
			}
		}

		/// <summary>
		/// Output text where the ocr text of output image is written to.
		/// </summary>
		[Wiring(WiringDirection.Out, "Text")]
		public string OutputText
		{
			get { return outputText; }
			set
			{
				if (value != outputText)
				{
					this.outputText = value;
					OnNotifyPropertyChanged("OutputText");
				}
			}
		}

		#region INoifyPropertyChanged

		/// <summary>
		/// Implementation of the <code>INotifyPropertyChanged</code>.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Handler for notification to consumer of the class.
		/// </summary>
		/// <param name="info">Specifies the property identifier.</param>
		protected virtual void OnNotifyPropertyChanged(string info)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(info));
		}

		#endregion INoifyPropertyChanged
	}
}
