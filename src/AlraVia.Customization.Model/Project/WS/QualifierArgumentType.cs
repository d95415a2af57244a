using System;
using System.Xml.Schema;
using AlraVia.Customization.Lib.Impl;
using Cafe = AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataTypes;
using AlraVia.Customization.Model.Project.Xml;

namespace AlraVia.Customization.Model.Project.WS
{
    // Arguments are to be used by a compare qualifier, processes all element tags
    // like <Value ..> or <PropertyType ..> or <AttributeType ..>

    /// <summary>
    /// Type of the arguments passed to the QualifierItemCompare looks for
    /// Using this argument type, interpretation of "value" of the argument is defined:
    /// Parameter - The value is used as a key value in case of a parameterized qualifier type
    /// Literal - The value is a literal string value to be passed
    /// PropertyType - The value is an property type whose value that needs to be passed on to the 
    /// Compare Qualifier.  The actual value of the property type is tied to the current active
    /// viewed record.
    /// NOTE: Change in the values <Value> and <DetailProject> to <Parameter> and <PropertyType>
    /// </summary>
    public enum QualifierArgumentType 
    {
        /// <summary>The value is used as a key in case of a Parameterized qualifier type</summary>
        Parameter,
        /// <summary>The value is a string literal value </summary>
        Literal,
        /// <summary>The value is a property type</summary>
        PropertyType
    }
} // end-of-namespace
