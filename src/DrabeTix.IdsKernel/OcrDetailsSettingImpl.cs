/*
 * Exposes two boolean switches of an OCR details setting node, one for saving character details
 * and one for saving value details, each backed by its own IBool parameter.
 */
namespace DrabeTix.IdsKernel
{
    using System.Runtime.InteropServices;

    internal class OcrDetailsSettingImpl : NodeImpl, IOcrDetailsSetting
    {

        public virtual bool ParamSaveCharacterDetails
        {
            // The getter returns the IBool value as a one-byte bool for interop, and the setter
            // writes through to the same parameter, so no value is cached in this wrapper.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return ((IBool)(Params.At(8081))).Value; 
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set 
            { 
                ((IBool)(Params.At(8081))).Value = value;
            }
        } // property


        public virtual bool ParamSaveValueDetails
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return ((IBool)(Params.At(8082))).Value; 
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set 
            { 
                ((IBool)(Params.At(8082))).Value = value;
            }
        } // property

    } // class OcrDetailsSettingImpl
} // namespace DrabeTix.IdsKernel
