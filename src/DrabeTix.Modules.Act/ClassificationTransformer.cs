/*
 * Runs an Act transformer engine as a pipeline step. Configure initializes the settings with this
 * step's name and the sitemap base path, then passes them to the engine. Each transform wraps the
 * document in a data pool, runs the engine, reports its monitor message and returns the pool's
 * document.
 */
using System.Xml;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Runtime.Processor;
using DrabeTix.Act.Engine;
using DrabeTix.Data.Xml;
using System;

namespace DrabeTix.Modules.Act
{

    public class ClassificationTransformer : BaseTransformer, DrabeTix.Runtime.IConfigurable2<ParameterSerializer>, IDisposable
    {
        private IActTransformerEngine transformerEngine = new ActTransformerEngine();

        #region IDisposable Members

        public void Dispose()
        {
            if (transformerEngine != null)
            {
                transformerEngine.Dispose();
            }
            // Nulling the field makes any later Dispose call skip the engine.
            transformerEngine = null;
        }

        #endregion

        public void Configure(ParameterSerializer settings)
        {
            settings.Initialize(Name, this.processor.Sitemap.BasePath);
            transformerEngine.Configure(settings);
        }

        public override XmlDocument transform(XmlDocument data, IParameters parameters)
        {
            DataPool pool = new DataPool(data);
            transformerEngine.Transform(pool);
            this.SendUpdate(transformerEngine.MonitorMessage);
            return pool.XmlDocument;

        }
    }
}
