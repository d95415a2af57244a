/*
 * Exposes the three setting groups of a settings node (OCR classifier, OCR details and BELRAVEL),
 * each fetched as a child by fixed id and cast to its interface; the class asserts FullTrust in
 * the same way as ProjectImpl.
 */
namespace DrabeTix.IdsKernel
{
    using System.Security.Permissions;

    [PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
    internal class SettingsImpl : NodeImpl, ISettings
    {

        public virtual IOcrClassifierSetting OcrClassifierSetting
        {
            get
            {
                // A child of the wrong type makes the cast throw InvalidCastException.
                return (IOcrClassifierSetting)(Children.At(8075)); 
            }
        } // property


        public virtual IOcrDetailsSetting OcrDetailsSetting
        {
            get
            {
                return (IOcrDetailsSetting)(Children.At(8080)); 
            }
        } // property


        public virtual ISCESetting BELRAVELSetting
        {
            get
            {
                return (ISCESetting)(Children.At(8083)); 
            }
        } // property

    } // class SettingsImpl
} // namespace DrabeTix.IdsKernel
