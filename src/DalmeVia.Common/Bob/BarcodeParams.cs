/*
 * Parameters for BarcodeFunction; the barcode type "CodeQR" doubles as the 2D-engine switch.
 */
using System;
using DalmeVia.Common;

namespace Bob
{
	[Serializable]
	public class BarcodeParams : BobParams
	{
		public BarcodeParams()
		{
			Id = typeof (BarcodeFunction).FullName;
			Name = "Barcode";
		    Barcode2dEngine = false;
        }

		public BarcodeParams(string name, string id) : base(name, id)
		{
            Barcode2dEngine = false;
		}

	    public string Type
	    {
	        get;set;
	    }

	    public bool Barcode2dEngine
	    {
	        get { return Type == "CodeQR"; }
	        // Setting false changes nothing, so the constructors leave Type null.
	        set
	        {
	            if (value)
	            {
	                Type = "CodeQR";
	            }
	        }
        }
	}
}
