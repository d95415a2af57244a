/*
 * Defines the collection attribute that maps an xml model item's child elements: the xml name
 * becomes the source name, and cloning rebuilds it with the same settings.
 */
using System;

namespace AlraVia.Cafe.Model.Xml
{
    /// <summary>
    /// Summary description for XmlModelItemCollectionValue.
    /// </summary>
    public class XmlModelItemCollectionValue : ModelItemCollectionValue
    {
        /// <summary>
        ///Constructor.
        ///</summary>
        public XmlModelItemCollectionValue(string name, string xmlName, Type type, ModelItemCollectionKeyMode keyMode, bool isByReference) : base(name, type, keyMode, isByReference)
        {
            // The xml name is set on both the attribute and its inner collection col, so the two
            // report the same source name.
            SourceName = xmlName;
            col.SourceName = xmlName;
        }

        /// <summary>
        ///Clone implementation method, clones the error value state into clone.
        ///</summary>
        public override IModelItemAttribute Clone()
        {
            // The by-reference flag and key mode are read back from col because the constructor
            // needs them as arguments.
            bool cloneIsByReference = col.IsByReference;
            ModelItemCollectionValue clone = new XmlModelItemCollectionValue(Name, SourceName, Type, col.KeyMode, cloneIsByReference);
            clone.IsPersistent = IsPersistent;
            clone.IsMandatory = IsMandatory;
            clone.Accessibility = Accessibility;
            clone.Browsable = Browsable;
            clone.ReadOnlyInModel = ReadOnlyInModel;
            // The Tag object is assigned, not copied, so the clone shares it.
            clone.Tag = Tag;
            clone.IsChangeIconRelevant = this.IsChangeIconRelevant;
            clone.Validator = Validator;
            return clone;
        }
    }
}
