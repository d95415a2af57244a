using System;
using System.Collections.Generic;
using AlraVia.Customization.Model.DataDict;
using System.Collections;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Defines a qualifier for input validation and compare form requirements.
    /// <para/>
    /// A qualifier filters PropertySets by setting requirements to determine if a PropertySet
    /// qualifies or not. its the filter of PropertySets, which must fullfill the provided condition.
    /// 
    /// Contains XML parsing features.
    /// 
    /// Implementation of equals might be critical
    /// </summary>
    public interface IQualifierItemInternal
    {

       /// <summary>
        /// Returns a normalized qualifier where the equivalent AND and OR qualifier look always the same
        /// </summary>
        IQualifierItemInternal getNormalizedQualifier();

        /// <summary>Return list of IQualifierArguement (SImplified: Path to a Property)</summary> 
        IList getParameters();

        /// <summary>Return list of IQualifierArguement (SImplified: Path to a Property)</summary>
        IList getProperties();

        /// <summary>Return String literal for IQualifierItem "</summary>
        IList getCompareQualifiers();

        /// <summary>check mapped qualifier</summary>
        Boolean eval(IDictionary mappings);
    }
}
