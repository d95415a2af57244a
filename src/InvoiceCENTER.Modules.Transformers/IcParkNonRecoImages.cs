/*
 * A transformer whose transform step only logs and returns the document unchanged. A separate
 * routine copies source images into a Parked element under the root and moves images past a page
 * limit out of the document, using settings loaded once from the project's first output channel.
 */
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Processor;
using DrabeTix.Runtime.Sitemap;
using System.Xml;
using DrabeTix.Runtime;
using System.IO;
using DalmeVia.Common;
using ProjectBaseBCC;
using System.Reflection;

namespace InvoiceCENTER.Modules.Transformers
{
    /// <summary>
    /// This transformer logs its start and returns the document data unchanged.
    /// </summary>
    [ComponentDescription("IcParkNonRecoImages", "Transformer", "Park Non Reco Images", "Contoso Capture Ltd")]
    public class IcParkNonRecoImages : BaseTransformer
    {
        private static ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);
        private bool isInit = false;
        InvoiceDocumentTypeStrategy invoiceParameter;

        private void lazyInit()
        {
            if(isInit) return;
            string dpath = Path.GetDirectoryName(this.Descriptor.Sitemap.BasePath);
            string dname = Path.GetFileName(dpath);
            // Drops the last six characters of the folder name, so a ten-character name yields its
            // first four; names shorter than six throw.
            Project project = new Project(new ProjectDescriptor(dname.Substring(0, dname.Length - 6), dpath));
            // Needs at least one output channel whose strategy is an InvoiceDocumentTypeStrategy,
            // or the index or cast throws.
            invoiceParameter = (InvoiceDocumentTypeStrategy)project.OutputChannels[0].Strategy;
            isInit = true;
        }
    

        public override XmlDocument transform(XmlDocument data, IParameters parameters)
        {
            trace.WriteFine($"Start processing: transform");
            return data;
        }

        private void park(XmlDocument data)
        {
            XmlElement parkedNode = data.CreateElement("Parked");
            // Appending an image here detaches it from its place in the document.
            XmlElement removeNode = data.CreateElement("deletedImages");
            XmlNode dok = data.SelectSingleNode("/DrabeTix.Data");
            XmlNode sources = data.SelectSingleNode("//sources");
            XmlNodeList nodes = data.SelectNodes("/*/*/sources/image");
            trace.WriteFine("IcParkNonRecoImages: image count: " + nodes.Count.ToString());
            // The index i counts across all matched images. With the flag off and MaxPages 3,
            // images 0–2 are copied to Parked and the rest removed.
            for (int i = 0; i < nodes.Count; ++i)
            {
                string dName = nodes[i].SelectSingleNode("../..").Name;
                if(!invoiceParameter.ShowImagesAfterStop && i >= invoiceParameter.MaxPages)
                {
                    removeNode.AppendChild(nodes[i]);
                    continue;
                }
                parkedNode.AppendChild(nodes[i].CloneNode(true));
            }
            // If the root is not DrabeTix.Data, dok is null and this throws.
            dok.AppendChild(parkedNode);

            // This query runs after Parked is added, and the name filter skips the copies. With
            // the flag on, every image was copied, and this loop removes the originals from index
            // MaxPages onward.
            nodes = data.SelectNodes("//*[name()!='Parked']/image");
            for (int i = 0; i < nodes.Count; ++i)
            {
                string dName = nodes[i].SelectSingleNode("../..").Name;
                if(invoiceParameter.ShowImagesAfterStop && i >= invoiceParameter.MaxPages)
                {
                    removeNode.AppendChild(nodes[i]);
                }
            }
        }

    }
}
