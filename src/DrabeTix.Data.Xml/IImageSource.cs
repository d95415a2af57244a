namespace DrabeTix.Data.Xml {

	///<summary>A interface which used a image resource accessors.</summary>
	public interface IImageSource : ISource, IGetSource {
		///<summary>Specifies the orientation of the image data.</summary>
		int Orientation {
			// Rotation of the image data, as an integer.
			get;
			set;
		}

		///<summary>Specifies the XResolution of the image data.</summary>
		double XResolution {
			// Resolution along each axis, which may differ between X and Y.
			get;
			set;
		}

		///<summary>Specifies the YResolution of the image data.</summary>
		double YResolution {
			get;
			set;
		}

		///<summary>Specifies the height of the image data.</summary>
		int Height {
			get;
			set;
		}

		///<summary>Specifies the width of the image data.</summary>
		int Width {
			get;
			set;
		}
	}//IImageSource
}///namespace DrabeTix.Data.Xml
