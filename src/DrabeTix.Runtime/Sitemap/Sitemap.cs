/*
 * Declares, without implementing, contracts for a sitemap and for a collection of sitemaps. A
 * sitemap exposes pipeline and component descriptor collections, lookup by name, path and
 * descriptive properties, an XmlDocument, schema and normalization settings, and operations to
 * create, remove and position descriptors and to save to a file. The collection offers indexed
 * access plus add, find, insert, remove and membership checks.
 */
using System;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Runtime.Configuration;

namespace DrabeTix.Runtime.Sitemap {
    #region Interfaces
    public interface ISitemap {
        IPipelineDescriptors Pipelines { get; }
        String CreateModificationId { get; }
        IComponentDescriptors Components { get; }
        String Filename { get; set; }
        int Timeout { get; set; }
        String ComponentBasePath { get; set; }
        String BasePath { get; }
        String Name { get; }
        string Comment { get; set; }
        string Autor { get; set; }
        string Version { get; set; }

        bool IsDirty { get; set; }

        IComponentDescriptor getComponentDescriptor(String name);
        IPipelineDescriptor getPipelineDescriptor(String name);

        void Save(String filename);
        XmlDocument InnerXml { get; }
        string Schema { get; set; }
        Normalization Normalization { get; set; }
        IComponentDescriptor createComponent();
        IPipelineDescriptor createPipeline();
        void removeComponent(IComponentDescriptor component);
        void removePipeline(IPipelineDescriptor pipeline);
        /// <summary>
        /// The new pipeline is placed relative to refPipeline; the implementing class decides where
        /// it lands and what happens when refPipeline is absent.
        /// </summary>
        void InsertPipelineAfter(IPipelineDescriptor newPipeline, IPipelineDescriptor refPipeline);
        void InsertPipelineBefore(IPipelineDescriptor newPipeline, IPipelineDescriptor refPipeline);
    }

    /// <summary>
    /// The members follow the non-generic IList shape, with Add and IndexOf returning int
    /// positions, but are typed to ISitemap.
    /// </summary>
    public interface ISitemaps {
        ISitemap this[int index] { get; set; }
        int Add(ISitemap value);
        int IndexOf(ISitemap value);
        void Insert(int index, ISitemap value);
        void Remove(ISitemap value);
        bool Contains(ISitemap value);
    }
    #endregion
}
