/*
 * Holds an ordered set of string components written as repeated <string> elements, with a computed
 * value_found attribute and an optional confidence attribute. The converting constructor copies
 * each component and records whether confidence should be written. The parameterless constructor,
 * used by XmlSerializer, leaves that flag false.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Bob
{
    public class StringSetSerializationResult : SerializationResult
    {
        private StringSerializationResult[] components;
        private readonly bool shouldSerializeConfidence;

        public StringSetSerializationResult()
        {
            components = new StringSerializationResult[0];
        }

        public StringSetSerializationResult(BobStringSetResult bobResult) : base(bobResult)
        {
            this.components = new StringSerializationResult[bobResult.Components.Length];
            for (int i = 0; i < this.components.Length; i++)
            {
                this.components[i] = new StringSerializationResult(bobResult.Components[i], bobResult.ShouldSerializeConfidence) { @namespace = null }; //remove namespace
            }
            confidence = bobResult.Confidence;
            shouldSerializeConfidence = bobResult.ShouldSerializeConfidence;
        }

        [XmlElement("string")]
        public StringSerializationResult[] Components
        {
            get { return components; }
            set
            {
                // Null becomes an empty array, so value_found can call Any without a null check.
                if (value == null)
                {
                    components = new StringSerializationResult[0];
                    return;
                }
                components = value;
            }
        }

        [XmlAttribute]
        public int confidence
        {
            get; set;
        }

        /// <summary>
        /// XmlSerializer calls ShouldSerialize plus the property name, so this matches the
        /// lowercase confidence property and decides whether its attribute is written.
        /// </summary>
        public bool ShouldSerializeconfidence()
        {
            return shouldSerializeConfidence;
        }

        [XmlAttribute]
        public override string value_found
        {
            // Gives lowercase "true" if any component has ValueFound, and "false" otherwise,
            // including for an empty set. The empty setter makes this a read/write property, which
            // XmlSerializer needs, and discards any parsed value.
            get { return components.Any(x => x.ValueFound).ToString().ToLower(); }
            set { }
        }
    }
}
