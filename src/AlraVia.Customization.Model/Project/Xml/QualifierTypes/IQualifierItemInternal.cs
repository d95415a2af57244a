using System.Collections;
using System.Xml;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Xml;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
    /// <summary>
    /// Internal set of methods of an Qualifier (for use exclusively by the Project and Build Layer)
    /// </summary>
    public interface IQualifierItemInternal
    {

        // The Qualifier can contain a NormalizedQualifier. This is to "skip" unnecessary intermediary nodes
        //  that a customer kind of uses to "Link" the qualifier items to
        IQualifierItemInternal getNormalizedQualifier();

        // Gets the Arguments of the compare qualifier
        IList getParameters();

        // Gets the PropertyTypes defined in the qualifiers
        IList getProperties();

        // A compareQualifier consists of other compare Qualifiers to instantiate a bigger
        // Query like view
        IList getCompareQualifiers();

        // Function arguments are operating on can be either
        // list of Parameter values or an XML document
        bool eval(IDictionary mappings);
    }
} // end-of-namespace
