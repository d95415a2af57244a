namespace DrabeTix.Data.Xml {

	///<summary>Interface for page element accessor implementation.</summary>
	public interface IPage : IGetSource {
		///<summary>Specifies the guid identifier of the page.</summary>
		System.Guid Guid {
			get;
		}

		///<summary>Specifies the id of the page.</summary>
		string Id {
			get;
			set;
		}

		///<summary>Specifies the page number of the page.</summary>
		int PageNumber {
			get;
			set;
		}

		///<summary>Specifies the side of the page.</summary>
		Side Side {
			// Undefined is -1, so a zero default reads as Front.
			get;
			set;
		}

		///<summary>Specifies the owner sheet's position of the page.</summary>
		int Sheet {
			// Position of the owning sheet in the batch; front and rear pages share a sheet.
			get;
			set;
		}

		///<summary>Specifies whether the page is marked as deleted or not.</summary>
		bool MarkedAsDeleted {
			get;
			set;
		}

		///<summary>Specifies whether the page is marked as surrogate or not.</summary>
		bool MarkedAsSurrogate {
			get;
			set;
		}

		///<summary>Gets or sets the transformation data.</summary>
		TransformationData Transformation {
			get;
			set;
		}

		///<summary>Gets or sets the transformation data which describes the way to generate the upright rotated picture.</summary>
		TransformationData UprightTransformation {
			get;
			set;
		}

		///<summary>Returns variant source instance container of this instance.</summary>
		VariantSourceInstanceCollection Variants {
			// Source instances of this page, keyed by variant.
			get;
		}

		///<summary>Selects the source instance by the given variant name.</summary>
		///<param name="variantName">The given variant name.</param>
		///<returns>Returns the associated sorce instance.</returns>
		SourceInstance SelectInstance(string variantName);
		
		///<summary>Selects the source instance by the given variant type and variant name.</summary>
		///<param name="variantType">The given variant type.</param>
		///<param name="variantName">The given variant name.</param>
		///<returns>Returns the associated sorce instance.</returns>
		SourceInstance SelectInstance(System.Type variantType, string variantName);
	}//IPage

	///<summary>Specifies the page side which can be front or rear side.</summary>
	public enum Side {
		///<summary>The undefined side.</summary>
		Undefined = -1,
		
		///<summary>The front side.</summary>
		Front = 0,
		
		///<summary>The rear side.</summary>
		Rear = 1
	}
}///namespace DrabeTix.Data.Xml
