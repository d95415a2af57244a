/*
 * Default currency parameters, with the Id bound to CurrencyFunction's type name and the field
 * named "DocumentCurrency".
 */
using System;

namespace Bob
{
	[Serializable]
	public class CurrencyParams : UserPlainFieldParams
	{
		public CurrencyParams()
		{
			EnableIntelligentNormalization = false;
			ExtractionMethodsVisible = false;
			Id = typeof(CurrencyFunction).FullName;              
			Name = "DocumentCurrency";
		}
	}
}
