/*
 * Declares a contract for any object exposing a readable, writable Url string.
 */
namespace DrabeTix.Data.Xml
{
    public interface IHref
    {
        string Url { get; set; }
    }
}
