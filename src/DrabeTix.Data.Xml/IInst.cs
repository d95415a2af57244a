namespace DrabeTix.Data.Xml {

	///<summary>Interface to be implemented by an instance like a DataPoolInstance or a PageInstance.</summary>
	public interface IInst {
		#region IInst properties

		///<summary>Gets the guid of this instance.</summary>
		System.Guid Guid {
			// Identity of the instance, independent of its name or position.
			get;
		}

		///<summary>Gest the parent instance of this instance.</summary>
		IInst ParentInstance {
			get;
		}

		///<summary>Returns the associated sources of this instance.</summary>
		Source[] References {
			// Sources linked to this instance; may be empty.
			get;
		}

		#endregion IInst properties
	}//IInst
}///namespace DrabeTix.Data.Xml
