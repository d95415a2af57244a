using System.IO;
using System.Xml;
using DalmeVia.Common;
using DrabeTix.Data.Xml;
using DrabeTix.Runtime.Sitemap;
using ProjectBaseBCC;

namespace InvoiceCENTER.Modules.Transformers
{
    /// <summary>
    /// The part of IcExtraction that reads the invoice profile once per instance: the output
    /// channel's invoice parameters (attachment separation, country, company code detection), the
    /// archive document types, the extraction configuration and the norm rules the totals are
    /// read with. No folder holds this part; it is written from its callers in IcExtraction.cs,
    /// as IcParameters and IcVerification read the same profile.
    /// </summary>
    public partial class IcExtraction
    {
        private void lazyInit(DataPool pool, ISitemap sitemap)
        {
            if (isInit)
                return;

            // The sitemap stands in the profile's folder, the job class with a six-letter suffix ("_Steps").
            string basePath = Path.GetDirectoryName(sitemap.BasePath);
            string strJob = Path.GetFileName(basePath);
            string jobClass = strJob.Substring(0, strJob.Length - "Output".Length);
            Project RDA_project = new Project(new ProjectDescriptor(jobClass, basePath));

            invoiceParameter = (InvoiceDocumentTypeStrategy)RDA_project.OutputChannels[0].Strategy;
            CompanyCodeDetection = invoiceParameter.CompanyCodeDetection;
            Country = invoiceParameter.Country.Id;

            foreach (ArchiveDocumentType adT in ((InvoiceApplicationStrategy)RDA_project.ApplicationStrategy).ArchiveDocumentTypes)
            {
                ArchiveDocumentType_to_CompanyCode[adT.Name] = adT.CompanyCode;
                ArchiveDocumentType_to_SapSystem[adT.Name] = adT.SapSystem;
            }

            configuration = Path.Combine(sitemap.BasePath, @"Invoice\extraction\configuration.xml");
            config = new XmlDocument();
            config.Load(configuration);

            // the totals read from the page are normed with the reading rules
            NormFieldManager nfm = new NormFieldManager(config, true);
            nfm.ActionPoints.Add(NormActionPoint.Reading.ToString());
            bft = new BobFieldRuleTransform(nfm, RDA_project.OutputChannels[0].Strategy.Cultures, null);

            isInit = true;
        }
    }
}
