/*
 * Adapts a custom result document for learning. The DataPool, with its image resource and result
 * fields, is built lazily on the first read and kept for later reads.
 */
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using System;

namespace DrabeTix.Runtime.Link
{
    class LearningDocument : ILearningDocument
    {
        ICustomResultDocument customResultDocument;
        DataPool dataPool;
        Tracer trace = new Tracer(typeof(LearningDocument));

        public LearningDocument(ICustomResultDocument customResultDocument)
        {
            if (customResultDocument == null)
                throw new Exception(Properties.Resources.ValueOfArgumentCustomResultDocumentMustNotBeNull);

            trace.Enter("Creating new document for learning", customResultDocument.DocumentId);
            this.customResultDocument = customResultDocument;
            trace.Leave();
        }


        public string DocumentId
        {
            get { return customResultDocument.DocumentId; }
        }

        public DataPool DataPool
        {
            get
            {
                // While the document reports it cannot be read, the property returns null. It
                // tries again on every later access, because nothing is cached until a pool is
                // built.
                if (dataPool == null)
                {
                    if (customResultDocument.CanReadDocument)
                    {
                        trace.Enter(new object[] { "Reading Datapool for result document " + customResultDocument.DocumentId });
                        string type = null;
                        // The stream is disposed after the pool is built and filled, so the
                        // builder must finish with it inside this block.
                        using (System.IO.Stream stream = customResultDocument.ReadDocument(out type))
                        {
                            dataPool = DataPoolBuilder.LoadResourceAndWrapDataPool(stream, type, "image");
                            DataPoolBuilder.FillDataPool(dataPool, customResultDocument);
                        }

                        trace.Leave("Type=" + type + ".");
                    }
                }

                return dataPool;
            }
        }
    }
}
