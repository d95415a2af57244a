using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Lib.Impl
{
    /// <summary>
    /// LoadLevel of a content bearer 
    /// Nothing = Nothing is loaded
    /// Entity = Only the entity is loaded
    /// Content = the content itself is loaded
    /// Parsed  = the content is parsed
    /// </summary>
    public enum LoadLevel { Nothing = 1, Entity, Content, Parsed };
}
