
namespace Lorvidex.Data
{
    public partial class ItemQualifier
    {
        /// <summary>
        /// Parameterless constructor of the partial class.
        /// </summary>
        public ItemQualifier()
        {
        }

        /// <summary>
        /// The qualifiers an item may take: the entries of the qualifier column's combo box, as the
        /// document shows them.
        /// </summary>
        public static System.Collections.Generic.List<DalmeVia.Common.ComboBoxItem> GetQualifierList(DalmeVia.Common.OutputField outputField, BusinessDocument document)
        {
            return new System.Collections.Generic.List<DalmeVia.Common.ComboBoxItem>(document.GetComboBoxTranslations(outputField));
        }
    }
}
