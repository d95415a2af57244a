using System;
using System.Text;
using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model.Project
{
    using System.Text;

    /// <summary>
    /// SIMPLIFIED: Basically path to a Property
    /// </summary>
    public interface IQualifierArgumentInternal
    {
        /// <summary>
        /// Return Arguemnt identifier
        /// </summary> 
        String getIdentifier();
        /// <summary>
        /// Return Argument Xml
        /// </summary> 
        StringBuilder toXML(StringBuilder buffer);
    }
}
