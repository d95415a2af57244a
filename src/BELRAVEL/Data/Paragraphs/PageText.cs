/*
 * Bundles a paragraph collection with a composite factory that holds a single text factory from
 * the start. Setting Page or Field stores the value and passes it through the composite to every
 * registered factory, so the text factory reloads its lines and recalculates its data type
 * results. Lookups made through Factories then see the current page.
 */
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Data.Paragraphs.Text;

namespace BELRAVEL.Data.Paragraphs
{
    internal class PageText
    {
        private Xml.Document.Page page;
        private IField field = null;
        public Paragraphs Paragraphs { get; } = new Paragraphs();
        public ParagraphFactories Factories { get; } = new ParagraphFactories();

        public PageText()
        {
            // The textFactory initializer runs before this constructor body even though it is
            // declared further down, so a non-null factory is registered here.
            Factories.RegisterFactory(this.textFactory);
        }

        public Xml.Document.Page Page
        {
            get => page;
            set
            {
                page = value;
                Factories.Page = value;
            }
        }

        public IField Field
        {
            get => field;
            set
            {
                field = value;
                Factories.Field = value;
            }
        }

        public TextFactory TextFactory => this.textFactory;
        

        private readonly TextFactory textFactory = new TextFactory();
    }
}
