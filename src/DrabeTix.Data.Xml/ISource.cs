namespace DrabeTix.Data.Xml {
	///<summary>
	///The ISource interface provides access to values of source elements.
	///</summary>
	public interface ISource : IGetSource {
		///<summary>Gets or sets the guid id of the associated source.</summary>
		string Id {
			// A guid held as a string, unlike IPage.Guid.
			get;
			set;
		}

		///<summary>Gets or sets the full file path of the associated source.</summary>
		string Url {
			// A full file path despite the name.
			get;
			set;
		}

		///<summary>Gets or sets the source type of the associated source.</summary>
		string SourceType {
			get;
			set;
		}

		///<summary>Specifies the variant at which the source is associated with.</summary>
		string VariantName {
			get;
			set;
		}

		///<summary>Returns annotation collection of the associated source.</summary>
		AnnotationCollection Annotations {
			get;
		}


		///<summary>Specifies whether the associated source resource is resctricted to a file or not.</summary>
		bool IsFile {
			// True when the resource is a file; see IsEmbedded for pool-held sources.
			get;
		}

		///<summary>Specifies whether the associated source is archived or not.</summary>
		bool IsArchived {
			get;
			set;
		}

		///<summary>Specifies whether the associated source is embedded or not.</summary>
		bool IsEmbedded {
			// Changed only through MakeEmbedded and MakeDeembedded.
			get;
		}

		///<summary>Embedds the associated source into the containing pool.</summary>
		void MakeEmbedded();
		
		///<summary>Embedds the associated source into the containing pool with the new id.</summary>
		///<param name="newId">The source resource's guid name.</param>
		void MakeEmbedded(string newId);
		
		///<summary>Embedds the associated source into the containing pool with the new id.</summary>
		///<param name="newId">The source resource's guid name.</param>
		///<param name="bytes">The byte array which holds the source.</param>
		void MakeEmbedded(string newId, byte[] bytes);

		///<summary>Deembedds the associated source from the pool, to the given directory.</summary>
		///<param name="directory">The directory.</param>
		void MakeDeembedded(string directory);
		
		///<summary>Deembedds the associated source from the pool, to the given directory.</summary>
		///<param name="directory">The directory.</param>
		///<param name="fileName">The name of the new file.</param>
		void MakeDeembedded(string directory, string fileName);

		///<summary>Reads and returns the byte array the associated source element holds.</summary>
		byte[] ReadBytes();

		///<summary>Gets the resource object from that tha source resource.</summary>
		Resource Resource {
			// Resource object built from the source content.
			get;
		}
	}//ISource
}///namespace DrabeTix.Data.Xml
