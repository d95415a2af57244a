namespace ContSelfAdapt
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Common access to project items in a folder or a ZIP archive.
    /// </summary>
    public interface IProjectContainer
    {
        /// <summary>
        ///     Fragt ab, ob dieser Container in einer Rolle für das Einlesen von Daten verwendet wird.
        /// </summary>
        /// <returns></returns>
        bool IsInputContainer();

        List<string> GetItemNames();

        Stream GetItemStream(string name);

        bool ContainsItemName(string name);
    }
}
