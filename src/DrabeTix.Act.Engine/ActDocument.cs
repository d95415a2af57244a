using System.Collections.Generic;

namespace DrabeTix.Act.Engine
{
    /// <summary>
    /// Document object that contains multiple pages.
    /// </summary>
    public class ActDocument
    {
        /// <summary>
        /// Each document gets its own provider when it is constructed, and all of its pages share
        /// it.
        /// </summary>
        private IContentProvider contentProvider = ContentProvider.GetContentProvider();
        
        /// <summary>
        /// Pages of the document.
        /// </summary>
        public List<ActPage> Pages { get; set; } = new List<ActPage>();

        /// <summary>
        /// Name of the document.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Creates an <see cref="ActDocument"/> object.
        /// </summary>
        public ActDocument() { }

        /// <summary>
        /// Creates an <see cref="ActDocument"/> object a passed name.
        /// </summary>
        /// <param name="name">Name of document.</param>
        public ActDocument(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Loads data from project into byte array.
        /// </summary>
        /// <param name="fulltextType">fulltext type</param>
        public void Fill(int fulltextType)
        {
            // Pages are filled in list order. A page that throws stops the remaining pages from
            // being filled.
            foreach (ActPage page in this.Pages)
            {
                page.Fill(fulltextType, this.contentProvider);
            }
        }

        /// <summary>
        /// Closes all streams.
        /// </summary>
        public void Close()
        {
            foreach (ActPage page in this.Pages)
            {
                page.Close();
            }
        }
    }
}
