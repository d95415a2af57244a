// Stand-in for the full-text/search server wrapper around the native extraction kernel (its
// project engine is not in the suite; stubs/IdsKernel stands in for the kernel and loads no
// project). The server keeps its project file and creation time as the server manager's cache
// needs; recognising a page writes an extraction result with the page's image and no fields,
// because no recognition engine stands behind it. A page recognised before is taken from the
// cache folder, where its result stands under the MD5 of the image file (hex, ".xml").
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using DrabeTix.Extraction.Result;

namespace Bob
{
    public class BobDSEServer : IDisposable
    {
        public BobDSEServer(string ipjFile)
        {
            IpjFile = ipjFile;
            CreationDate = DateTime.Now;
        }

        public string IpjFile { get; private set; }

        public DateTime CreationDate { get; private set; }

        /// <summary>
        /// Writes the page's extraction result to resultFile.
        /// </summary>
        public void RecognizeLocal(string imagePath, int pageNo, string resultFile, string cacheDir)
        {
            if (!string.IsNullOrEmpty(cacheDir) && File.Exists(imagePath))
            {
                string cached;
                using (var md5 = System.Security.Cryptography.MD5.Create())
                    cached = Path.Combine(cacheDir, BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(imagePath))).Replace("-", "") + ".xml");
                if (File.Exists(cached))
                {
                    File.Copy(cached, resultFile, true);
                    return;
                }
            }
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("drabetix");
            doc.AppendChild(root);
            XmlElement result = doc.CreateElement("result");
            root.AppendChild(result);
            XmlElement image = doc.CreateElement("image");
            image.SetAttribute("file", imagePath);
            image.SetAttribute("page", pageNo.ToString());
            result.AppendChild(image);
            result.AppendChild(doc.CreateElement("index"));
            doc.Save(resultFile);
        }

        /// <summary>
        /// The result's field of the operator's name, null when the result has none.
        /// </summary>
        public static DField GetDField(DResult result, string operatorHandle)
        {
            return result.GetFieldByName(operatorHandle);
        }

        /// <summary>
        /// Creates the user's project file from the template where it does not stand yet.
        /// </summary>
        public static void EmptyIpj(string userIpj, string templateIpj)
        {
            if (!File.Exists(userIpj))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(userIpj)));
                File.Copy(templateIpj, userIpj);
            }
        }

        public static Rectangle DZone2Zone(DZone zone)
        {
            return zone == null ? Rectangle.Empty : zone.Rect;
        }

        public void Dispose()
        {
        }
    }
}
