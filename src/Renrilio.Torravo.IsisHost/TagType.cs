/*
 * Lists tag value kinds that are serialized through WCF data contracts.
 */
using Renrilio.Torravo.IsisHost;
using PixTools.Data;
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Renrilio.Torravo.IsisHost
{
    [DataContract]
    public enum TagType
    {
        /// <summary>
        /// Only values marked EnumMember serialize, and an unmarked value would fail.
        /// </summary>
        [EnumMember]
        String,
        [EnumMember]
        Int,
        [EnumMember]
        Int16,
        [EnumMember]
        Rational,
        [EnumMember]
        Byte
    }
}
