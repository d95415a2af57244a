using System;

namespace AlraVia.Customization.Model.DataTypes
{
        /// <summary>
        /// Defines the technical data types that are recognized by Intelligent Viewing.  These types
        /// are added to Resource Manager data types for uniquely recognizing new Intelligent Viewing data types.
        /// </summary>
        public enum TechnicalDataType {
            /// <summary>Override for no dataType being specified</summary>
            Unspecified,
            /// <summary>An ECM Framework technologically native type</summary>
            Native,
            /// <summary>A WSString type that is used in the web service</summary>
            WSString,
            /// <summary>Type to distinguish XMLQualifer</summary>
            XmlQualifierTypeString,
            /// <summary>Type to distinguish the display string attributes of the DataDescriptor class</summary>
            DisplayString
        };
} // end-of-namespace
