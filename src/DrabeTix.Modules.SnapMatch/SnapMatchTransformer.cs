/*
 * Wraps a snap-match engine as a pipeline transformer, with calls expected in the order: construct
 * the engine, Configure it, transform documents through it, then Terminate to release it.
 * Configure first completes the settings from the transformer name and sitemap base path, then
 * passes them with the sitemap schema to the engine.
 */
using DrabeTix.Runtime.Processor;
using System.Xml;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.SnapMatch.Engine;
using Parameters = DrabeTix.SnapMatch.Engine.Parameters;

namespace DrabeTix.Modules.SnapMatch
{
    /// <summary>
    /// DrabeTixSNAP订正工具模块入口
    /// </summary>
    public partial class SnapMatchTransformer : BaseTransformer
    {
        public SnapMatchTransformer()
        {
            // 初始化订正工具引擎
            transformerEngine = new SnapMatchTransformerEngine();
        }

        /// <summary>
        /// The parameters argument is ignored, so the result depends only on the input document and
        /// the configured engine.
        /// </summary>
        public override XmlDocument transform(XmlDocument data, IParameters parameters)
        {
            return transformerEngine.Transform(data);
        }

        /// <summary>
        /// 根据解析后的配置初始化订正工具
        /// </summary>
        /// <param name="settings"></param>
        public void Configure(Parameters settings)
        {
            // 先对配置进一步的读取，初始化
            settings.Initialize(Name, processor.Sitemap.BasePath);
            // 配置订正引擎
            transformerEngine.Configure(settings, processor.Sitemap.Schema);
        }

        public void Terminate()
        {
            // 释放订正引擎
            if (transformerEngine != null)
            {
                transformerEngine.Dispose();
            }
            // Clearing the field after disposal makes a second Terminate call skip Dispose instead
            // of disposing the engine twice.
            transformerEngine = null;
        }
    }
}
