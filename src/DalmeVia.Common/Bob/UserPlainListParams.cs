using System;
using System.Xml.Serialization;
namespace Bob
{
	[Serializable]
	public class UserPlainListParams : UserPlainFieldParams
	{
		public UserPlainListParams()
		{
			Id = typeof( UserPlainListFunction ).FullName;
			Name = "UserPlainList";
			Init();
		}

		public UserPlainListParams( string name, string id ) : base( name, id ) 
		{
			Init();
		}

		/// <summary>
		/// The defaults turn on ZENRATOR with the single-value subfunction, left-aligned, and leave DSE
		/// off.
		/// </summary>
		private void Init()
		{
			UseZENRATOR = true;
			UseDSE = false;
			ZENRATORPosition = ZENRATOR_Position.LeftAligned;
			UseSubStringField = true;
		}

		/// <summary>
		/// Not serialized, so a deserialized instance gets true back from Init.
		/// </summary>
		[XmlIgnore]
		public bool UseSubStringField { get; set; }
	}
}
