/*
 * Holds a pair of partner identifiers, primary and secondary, that travel as one
 * "primary|secondary" string. The two-argument constructor splits that string and ToString
 * rebuilds it, while the serialisation constructor picks the entries named CompanyCode and
 * Supplier.
 */
using System;
using System.Linq;

namespace Bob
{
	public class BobDependentPartnersResult : BobResult
	{
        public string PrimaryPartner { get; set; }
        public string SecondaryPartner { get; set; }

        protected BobDependentPartnersResult() { ; }

        public BobDependentPartnersResult(string name) :
			base(name)
		{
        }

        public BobDependentPartnersResult(string name, string value) :
            base(name)
        {
            this.PrimaryPartner = "";
            this.SecondaryPartner = "";

            // Only the first two parts are used, so "A|B|C" gives A and B; a value without '|'
            // leaves both partners empty.
            string[] partners = value.Split('|');
            if (partners.Length >= 2)
            {
                this.PrimaryPartner = partners[0];
                this.SecondaryPartner = partners[1];
            }
        }

		public BobDependentPartnersResult(DependentPartnersSerializationResult result) :
			base(result)
		{
            // An entry missing from the list leaves its partner null; more than one entry with the
            // same name makes Single throw.
            var query = result.partners.Where(x => x.name == "CompanyCode");
            if (query.Any())
            {
                PrimaryPartner = new BobStringResult(query.Single()).Value;
            }

            query = result.partners.Where(x => x.name == "Supplier");
            if (query.Any())
            {
                SecondaryPartner = new BobStringResult(query.Single()).Value;
            }
		}

		///////////////////////////////////////////////////////////////////
		/// ToSerializationResult (public member function)
		/// 
		public override SerializationResult ToSerializationResult()
		{
			return new DependentPartnersSerializationResult(this);
		}

		///////////////////////////////////////////////////////////////////
		/// ToString (virtual member function)
		/// 
		public override string ToString()
        {
            // Returns empty unless both partners are set, so a half-filled pair is never written
            // out.
            if (!String.IsNullOrEmpty(this.PrimaryPartner) && !String.IsNullOrEmpty(this.SecondaryPartner))
            {
                return $"{this.PrimaryPartner}|{this.SecondaryPartner}";
            }
            else
            {
                return "";
            }
        }
    }
}
