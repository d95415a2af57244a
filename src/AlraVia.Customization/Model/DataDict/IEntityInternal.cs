using System;

namespace AlraVia.Customization.Model.DataDict
{
    /// <summary>
    /// 
    ///  Defines a special interface for the internal use within Server.
    /// <para/>
    /// </summary>
    public interface IEntityInternal : AlraVia.Cafe.Model.IPropertySetInternal
    {
        /// <summary>Retrieves the unique id of the type.</summary>
        /// <remarks><para>The id is a GUID which is assigned at creation time. The id is
        /// independent of the name.</para>
        /// <para>The Id is returned as a <code>string</code> object of 38 characters.</para></remarks>
        /// <returns><code>string</code> object containing the id</returns>
        /// <exception cref="CustomizationException">
        /// in case the id could not be retrieved.</exception>
        String getId();

        /// <summary>
        /// Retrieves the identifier.
        /// <para/>
        /// Returns the identifier as <code>string</code>.
        /// </summary>
        String getIdentifier();

        /// <summary>
        /// Returns the adc entity type this IEntityInternal is based on.
        /// </summary>
        IEntityType EntityType { get; }
    }
}
