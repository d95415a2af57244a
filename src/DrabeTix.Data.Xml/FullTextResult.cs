using System;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// FullTextResult is the API for accessing OCR results.
	/// It can hold an single OCR result and offers methods to manipulate.
	/// </summary>
	public class FulltextResult
	{
        /// <summary>
        /// Mirrors image/name. Written only through the ImageName setter and after each load.
        /// </summary>
        private string m_imageName = string.Empty;
        /// <summary>
        /// (0,0) means "not yet read": the Resolution getter loads both axes from the XML on first
        /// use. A document that stores 0 for both axes is re-read on every access.
        /// </summary>
        private PointF m_resolution = new PointF(0,0);
        private Transformation m_UprightTrafo = new Transformation();
        private XmlDocument m_DomNode;
        /// <summary>
        /// False until UprightTrafo has read the transform from the XML once. initFulltextData
        /// resets it after each load.
        /// </summary>
        private bool m_bUprightTrafoSet;
    
        /// <summary>
        /// Sets / Gets the name of the corresponding image
        /// The image name is never changed by internal operations on the OCR result
        /// </summary>
        public string ImageName
        {
            get
            {
                return m_imageName;
            }
            set
            {
                // The XML is written before the field, so when image/name is missing the exception
                // leaves both unchanged.
                setImageNameXML(m_DomNode, value);
                m_imageName = value;
            }
        }
        /// <summary>
        /// Gets the resolution in X and Y direction
        /// </summary>
        public PointF Resolution
        {
            get
            {
                if((m_resolution.X == 0) && (m_resolution.Y == 0))
                {
                    // Without a loaded document the (0,0) default is returned.
                    if(m_DomNode != null)
                    {
                        GetResolutionXML(m_DomNode);
                    }
                }
                return m_resolution;
            }
        }
        /// <summary>
        /// Gets the transformation which transforms the image to upright
        /// </summary>
        public Transformation UprightTrafo
        {
            get
            {
                // The flag is set only after the read succeeds. A failed read is retried on the
                // next access and throws again while the nodes are missing.
                if(!m_bUprightTrafoSet)
                {
                    GetUprightTrafoXML(m_DomNode);
                    m_bUprightTrafoSet = true;
                }
                return m_UprightTrafo;
            }
        }
		/// <summary>
		/// Constructor of FulltextResult class. initializes the members with
        /// the contents of the referenced outputfile.
		/// </summary>
        public FulltextResult(byte[] ocrResult)
		{
            m_DomNode = LoadXML(ocrResult);
            initFulltextData();
		}	
        /// <summary>
        /// Constructor of FulltextResult class. initializes the members with
        /// the contents of the referenced outputfile.
        /// </summary>
        public FulltextResult(string resultString)
        {
            m_DomNode = LoadXML(resultString);
            initFulltextData();
        }
        /// <summary>
        /// Constructor of FulltextResult class. initializes the members with
        /// the contents of the referenced outputfile.
        /// </summary>
        public FulltextResult(XmlTextReader reader)
        {
            m_DomNode = LoadXML(reader);
            initFulltextData();
        }
        public FulltextResult(PageInstance pageInstance, string variantName)
        {
            // The variant must be a FullTextVariantInstance or the cast throws. The reader is
            // closed before the name is read, since the document is fully in memory by then.
            using (XmlTextReader reader = new XmlTextReader(((FullTextVariantInstance)pageInstance.Variants[variantName]).Url))
            {
                m_DomNode = LoadXML(reader);
            }
            initFulltextData();
        }

        /// <summary>
        /// Requires drabetix/result/image/name, so every constructor throws without it. Resolution
        /// and the upright transformation are read later, on first use.
        /// </summary>
        private void initFulltextData()
        {
            m_imageName = getImageNameXML(m_DomNode);
            m_bUprightTrafoSet = false;
        }

		/// <summary>
		/// Save function implementation
		/// </summary>
		/// <param name="outputUrl">Relative or absolute pathname of the file the OCR result will be saved in.</param>
		public void Save(string outputUrl)
		{
            SaveXML(m_DomNode,outputUrl);
		}
		/// <summary>
		/// TransformZones function implementation.
		/// This function transforms the internal stored OCR result.
		/// </summary>
		/// <param name="trafo">Transformation which will be applied to the OCR result</param>
		public void TransformZones(Transformation trafo)
		{
            TransformZonesXML(m_DomNode,trafo);
		}
		/// <summary>
		/// Shifts the OCR results <zone> elements
		/// </summary>
		/// <param name="shiftX">Shift in pixel in X direction</param>
		/// <param name="shiftY">Shift in pixel in Y direction</param>
        /// <param name="nodeFilter">An xpath (regular XmlNode filter, like "//word" e.g.) can be used to select specific nodes</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ShiftZones(int shiftX, int shiftY, string nodeFilter)
		{
            // Moves only the position; width and height stay. nodeFilter must select the box nodes
            // themselves, whose text is "x y w h". Example: "10 20 30 40" shifted by (5,-3)
            // becomes "15 17 30 40". A zero shift leaves the text untouched.
            if ((shiftX != 0) || (shiftY != 0))
            {
                foreach (XmlNode node in m_DomNode.SelectNodes(nodeFilter))
                {
                    Rectangle zone = getRectangle(node);

                    int left = zone.Left + shiftX;
                    int top = zone.Top + shiftY;
                    node.InnerText = string.Format("{0} {1} {2} {3}", left, top, zone.Width, zone.Height);
                }
            }
		}

		/// <summary>
		/// Changes the OCR results <zone> elements box size
		/// </summary>
		/// <param name="widthFactor">width enlargement factor</param>
		/// <param name="heightFactor">height enlargement factor</param>
        /// <param name="nodeFilter">An xpath (regular XmlNode filter, like "//word" e.g.) can be used to select specific nodes</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ChangeBoxSizes(double widthFactor, double heightFactor, string nodeFilter)
        {
            // Keeps X and Y, so a box grows or shrinks to the right and down. Math.Round rounds
            // midpoints to even: width 10 with factor 1.25 gives 12, and width 30 gives 38.
            // Factors of exactly 1 leave the text untouched.
            if ((widthFactor != 1) || (heightFactor != 1))
            {
                foreach (XmlNode node in m_DomNode.SelectNodes(nodeFilter))
                {
                    Rectangle zone = getRectangle(node);

                    int width = (int)System.Math.Round(zone.Width * widthFactor);
                    int height = (int)System.Math.Round(zone.Height * heightFactor);
                    node.InnerText = string.Format("{0} {1} {2} {3}", zone.X, zone.Y, width, height);
                }
            }
        }


        /// <summary>
        /// Function implementation for RotateZonesToUpright
        /// </summary>
		public void RotateZonesToUpright(Transformation uprightTrafo)
		{
            RotateZonesToUprightXML(m_DomNode, uprightTrafo);
		}

        /// <summary>
        /// Sets the upright transformation and related fields for image handling in the DPF (fullText respectively XML)
        /// </summary>
        public void SetImageDataUpright()
        {
            // Reads Resolution, which throws when the resolution nodes are missing, and writes a
            // default-constructed Transformation. The reco_image_box text becomes both the image
            // box and the upright image box.
            setImageDataUprightXML(m_DomNode, Resolution);
            m_bUprightTrafoSet = false;
        }

        /// <summary>
        /// Sets image information for imager gererated images
        /// </summary>
        public void SetImageData(Transformation uprightTrafo, string imageBoxStr, string uprightImageBoxStr, PointF resolution)
        {
            setImageDataXML(m_DomNode, uprightTrafo, imageBoxStr, uprightImageBoxStr, resolution);
            m_resolution = new PointF(0,0);
            m_bUprightTrafoSet = false;
        }

        /// <summary>
        /// Exports the FullTextResult-object in XML-format.
        /// </summary>
        /// <returns>XMLDocument which represents the fullText object in XML-format</returns>
        public XmlDocument ExportXML()
        {
            // Returns the live document, not a copy. Changes made through it show up in this
            // object and in Save.
            return m_DomNode;
        }
        /// <summary>
        /// Gets all of the <zone> element values per page 
        /// </summary>
        /// <returns>Rectangle array with all <zone> element values of an OCR result per document page</returns>
        public Rectangle[] GetAllZoneValues()
        {
            // One entry per element that has a box child, in document order.
            return GetAllZoneValuesXML(m_DomNode);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected static XmlDocument LoadXML(XmlTextReader reader)
        {
            // Only this overload keeps all whitespace and disables external resolution. The byte[]
            // and string overloads use the XmlDocument defaults.
            reader.WhitespaceHandling = WhitespaceHandling.All;
            reader.XmlResolver = null;

            XmlDocument dom = new XmlDocument();
            dom.PreserveWhitespace = true;
            dom.Load(reader);

            return dom;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected static XmlDocument LoadXML(byte[] ocrResult)
        {
            // XmlDocument detects the encoding from the byte order mark or the XML declaration.
            MemoryStream stream = new MemoryStream(ocrResult);
            XmlDocument dom = new XmlDocument();
            dom.Load(stream);
            stream.Dispose();

            return dom;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected static XmlDocument LoadXML(string resString)
        {
            XmlDocument dom = new XmlDocument();
            dom.LoadXml(resString);

            return dom;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected static void SaveXML(XmlDocument dom, string outputUrl)
        {
            dom.Save(outputUrl);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void TransformZonesXML(XmlDocument dom, Transformation trafo)
        {
            // Selects the parent of every box. Only the first box child of each parent is
            // transformed.
            string filter = "//*[box]";
            XmlNodeList allBoxNodes = dom.SelectNodes(filter);

            foreach (object o in allBoxNodes)
            {
                XmlNode boxParentNode = (XmlNode)o;
                XmlNode boxNode = boxParentNode.SelectSingleNode("box");
                Rectangle rect = getRectangle(boxNode);
                rect = trafo.GetTransformed(rect);

                // Written with single spaces so getRectangle and GetZoneSize can both parse it
                // back.
                boxNode.InnerText = String.Format("{0} {1} {2} {3}", rect.X, rect.Y, rect.Width, rect.Height);
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void RotateZonesToUprightXML(XmlDocument dom, Transformation uprightTrafo)
		{
            // Computed once from image/box and Resolution, so every box is rotated against the
            // same image size. Example: 2480 px at 300 gives 2480 * 254 / 300 = 2099 after
            // truncation. A missing image/box yields a zero size.
            Size imageSizeTmm = GetImageSizeTmmXML(dom);

            //get all nodes in the XML tree
            XmlNodeList allBoxNodes = dom.SelectNodes("//*[box]");

            //traverse all box nodes...
            foreach (object nodeObj in allBoxNodes)
            {
                XmlNode boxParentNode = (XmlNode)nodeObj;
                XmlNode boxNode = boxParentNode.SelectSingleNode("box");

                Rectangle rect = getRectangle(boxNode);

                rect = uprightTrafo.RotateRectToUpright(rect, imageSizeTmm);

                boxNode.InnerText = String.Format("{0} {1} {2} {3}", rect.X, rect.Y, rect.Width, rect.Height);
            }
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void setImageDataUprightXML(XmlDocument dom, PointF resolution)
        {
            // Default-constructed. Its orientation is what lands in both orientation nodes.
            Transformation trafoUpright = new Transformation();

            string rectStr = "/drabetix/result/image/transform/reco_image_box";
            XmlNode rectNode = dom.SelectSingleNode(rectStr); 
            if (rectNode == null)
                throw new Exception("Cannot find node /drabetix/result/image/transform/reco_image_box in result!");

            setImageDataXML(dom, trafoUpright, rectNode.InnerText, rectNode.InnerText, resolution);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected static void setImageDataXML(XmlDocument dom, Transformation uprightTrafo, string imageBoxStr, string uprightImageBoxStr, PointF resolution)
        {
            //orientation xpaths
            string solveOrientationStr = "/drabetix/result/image/orientation";
            string textflowOrientationStr = "/drabetix/result/image/textfloworientation";

            //get the new image/box value
            string imageBoxStr2 = "/drabetix/result/image/box";

            //get the transformation path
            string trafoStr = "/drabetix/result/image/transform";

            //get the reco_image_box path
            string recoImageBoxStr = "/drabetix/result/image/transform/reco_image_box";

            //get the resolution paths
            string resolutionStrX = "/drabetix/result/image/resolution/x";
            string resolutionStrY = "/drabetix/result/image/resolution/y";

            // Each node is checked just before it is written. A node missing halfway through
            // throws after the earlier nodes were already changed.
            int orientation = Transformation.GetOrientation(uprightTrafo);

            XmlNode textflowOrientationNode = dom.SelectSingleNode(textflowOrientationStr);
            if (textflowOrientationNode == null)
                throw new Exception("Cannot find node /drabetix/result/image/textfloworientation in result!");

            textflowOrientationNode.InnerText = orientation.ToString();

            //imager orientation
            XmlNode solveOrientationNode = dom.SelectSingleNode(solveOrientationStr);
            if (solveOrientationNode == null)
                throw new Exception("Cannot find node /drabetix/result/image/orientation in result!");

            solveOrientationNode.InnerText = orientation.ToString();

            //...set the image box node
            XmlNode imageBoxNode = dom.SelectSingleNode(imageBoxStr2);
            if (imageBoxNode == null)
                throw new Exception("Cannot find node /drabetix/result/image/box in result!");

            imageBoxNode.InnerText = imageBoxStr;

            //set image/transform/reco_image_box
            XmlNode recoImageBoxNode = dom.SelectSingleNode(recoImageBoxStr);
            if (recoImageBoxNode == null)
                throw new Exception("Cannot find node /drabetix/result/image/transform/reco_image_box in result!");

            recoImageBoxNode.InnerText = uprightImageBoxStr;

            //set the resolution nodes
            if ((resolution.X != 0) && (resolution.Y != 0))
            {
                XmlNode resolutionNodeX = dom.SelectSingleNode(resolutionStrX);
                if (resolutionNodeX == null)
                    throw new Exception("Cannot find node /drabetix/result/image/resolution/x in result!");

                resolutionNodeX.InnerText = resolution.X.ToString();

                XmlNode resolutionNodeY = dom.SelectSingleNode(resolutionStrY);
                if (resolutionNodeY == null)
                    throw new Exception("Cannot find node /drabetix/result/image/resolution/y in result!");

                resolutionNodeY.InnerText = resolution.Y.ToString();
            }

            //set the transformation
            if (dom.SelectSingleNode(trafoStr) != null)
            {
                dom.SelectSingleNode(trafoStr + "/offset/x").InnerText = uprightTrafo.Offset.X.ToString(CultureInfo.InvariantCulture);
                dom.SelectSingleNode(trafoStr + "/offset/y").InnerText = uprightTrafo.Offset.Y.ToString(CultureInfo.InvariantCulture);

                dom.SelectSingleNode(trafoStr + "/stepx/x").InnerText = uprightTrafo.StepX.X.ToString(CultureInfo.InvariantCulture);
                dom.SelectSingleNode(trafoStr + "/stepx/y").InnerText = uprightTrafo.StepX.Y.ToString(CultureInfo.InvariantCulture);

                dom.SelectSingleNode(trafoStr + "/stepy/x").InnerText = uprightTrafo.StepY.X.ToString(CultureInfo.InvariantCulture);
                dom.SelectSingleNode(trafoStr + "/stepy/y").InnerText = uprightTrafo.StepY.Y.ToString(CultureInfo.InvariantCulture);
                return;
            }

            throw new Exception("Cannot find node /drabetix/result/image/transform in result!");
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected Rectangle[] GetAllZoneValuesXML(XmlDocument dom)
	    {
            XmlNodeList allBoxNodes = dom.SelectNodes("//*[box]");
            // The array length equals the node count, so cnt stays within bounds.
            Rectangle[] zones = new Rectangle[allBoxNodes.Count];

            //collect box values of all nodes in the XML tree
            int cnt = 0;
            foreach (object nodeObj in allBoxNodes)
            {
                XmlNode boxParentNode = (XmlNode)nodeObj;
                XmlNode boxNode = boxParentNode.SelectSingleNode("box");

                Rectangle rect = getRectangle(boxNode);
                zones[cnt++] = rect;
            }
            return zones;
            
        }

        static private string getImageNameXML(XmlDocument dom)
		{
            // Relative to the document node, so it addresses the same drabetix root as the
            // absolute paths.
            const string xpath = "drabetix/result/image/name";

            XmlNode node = dom.SelectSingleNode(xpath);
			if(node == null)
			{
				throw new Exception("Cannot find image name in result.");
			}
			
			return node.InnerText;
		}
        static private void setImageNameXML(XmlDocument dom, string imageName)
        {
            const string xpath = "drabetix/result/image/name";

            XmlNode node = dom.SelectSingleNode(xpath);
            if (node == null)
            {
                throw new Exception("Cannot find image name in result.");
            }

            node.InnerText = imageName;
        }

        private void GetResolutionXML(XmlDocument dom)
		{
            const string xpath = "drabetix/result/image/resolution";
            string resolutionXpathX = xpath + "/x";
            string resolutionXpathY = xpath + "/y";

			XmlNode xNode = dom.SelectSingleNode(resolutionXpathX);
			if(xNode == null)
			{
                throw new Exception("Cannot find image resolution/x in result, xPath = 'drabetix/result/image/resolution/x' .");
			}
			XmlNode yNode = dom.SelectSingleNode(resolutionXpathY);
			if(yNode == null)
			{
                throw new Exception("Cannot find image resolution/y in result, xPath = 'drabetix/result/image/resolution/y' .");
			}
			
			// The text must match the current culture's number format. The transform values below
			// are parsed with the invariant culture instead.
			m_resolution.X = float.Parse(xNode.InnerText);
			m_resolution.Y = float.Parse(yNode.InnerText);
    	}

        private Size GetRecoImageSizeXML(XmlDocument dom)
        {
            const string xpath = "/drabetix/result/image/transform/reco_image_box";
            return GetZoneSize(dom.SelectSingleNode(xpath));
        }
        private Size GetRecoImageSizeTmmXML(XmlDocument dom)
        {
            Size size = GetRecoImageSizeXML(dom);

            // Pixels times 254 divided by resolution, truncated toward zero. Example: 3508 at 300
            // gives 2970.
            size.Width = (int)((float)size.Width * 254.0 / Resolution.X);
            size.Height = (int)((float)size.Height * 254.0 / Resolution.Y);

            return size;
        }
        private Size GetImageSizeXML(XmlDocument dom)
        {
            const string xpath = "/drabetix/result/image/box";
            return GetZoneSize(dom.SelectSingleNode(xpath));
        }
        private Size GetImageSizeTmmXML(XmlDocument dom)
        {
            Size size = GetImageSizeXML(dom);
            size.Width = (int)((float)size.Width * 254.0 / Resolution.X);
            size.Height = (int)((float)size.Height * 254.0 / Resolution.Y);

            return size;
        }

        private void GetUprightTrafoXML(XmlDocument dom)
        {
            const string xpath = "drabetix/result/image/transform/";
            string offsetXpathX = xpath + "offset/x";
            string offsetXpathY = xpath + "offset/y";

            XmlNode oxNode = dom.SelectSingleNode(offsetXpathX);
            XmlNode oyNode = dom.SelectSingleNode(offsetXpathY);

            if ((oxNode == null) || (oyNode == null))
            {
                throw new Exception("Cannot find Xpath 'drabetix/result/image/transform/offset/x' or '.../y' in result !");
            }
            
            // Invariant culture, so "1.5" parses the same on every machine.
            float offsetx = float.Parse(oxNode.InnerText, CultureInfo.InvariantCulture);
            float offsety = float.Parse(oyNode.InnerText, CultureInfo.InvariantCulture);

            string stepXpathX = xpath + "stepx/x";
            string stepXpathY = xpath + "stepx/y";
            string stepYpathX = xpath + "stepy/x";
            string stepYpathY = xpath + "stepy/y";

            //Read step values x and y
            XmlNode sxNode = dom.SelectSingleNode(stepXpathX);
            XmlNode syNode = dom.SelectSingleNode(stepXpathY);
            XmlNode spxNode = dom.SelectSingleNode(stepYpathX);
            XmlNode spyNode = dom.SelectSingleNode(stepYpathY);

            if ((sxNode == null) || (syNode == null) || (spxNode == null) || (spyNode == null))
            {
                throw new Exception("Cannot find Xpath 'drabetix/result/image/transform/stepX(Y)/x(y)' in result !");
            }

            float stx = float.Parse(sxNode.InnerText, CultureInfo.InvariantCulture);
            float sty = float.Parse(syNode.InnerText, CultureInfo.InvariantCulture);
            float sptx = float.Parse(spxNode.InnerText, CultureInfo.InvariantCulture);
            float spty = float.Parse(spyNode.InnerText, CultureInfo.InvariantCulture);

            // Argument order is stepx/x, stepy/x, stepx/y, stepy/y, then the offset. Keep this
            // interleaving when changing the reads.
            m_UprightTrafo = new Transformation(stx, sptx,
                                              sty, spty, 
                                              offsetx, offsety);
        }

        /// <summary>
        /// Expects "x y w h" with single separators. A double space produces an empty entry and
        /// int.Parse throws, fewer than four entries throw, and extra entries are ignored.
        /// </summary>
        static private Rectangle getRectangle(XmlNode zoneNode)
        {
            char[] delimeters = { ' ', '\t' };                          //Splitting first on space or tab

            string[] coords = zoneNode.InnerText.Split(delimeters);

            return new Rectangle(int.Parse(coords[0]), int.Parse(coords[1]), int.Parse(coords[2]), int.Parse(coords[3]));
        }
        /// <summary>
        /// Splits on spaces only and needs exactly four parts. A missing node or any other count
        /// gives Size.Empty instead of throwing.
        /// </summary>
        static private Size GetZoneSize(XmlNode zoneNode)
        {
            if (zoneNode != null)                                                //Check wether box exists
            {
                string[] coords = zoneNode.InnerText.Split(' ');                 //Splitting on spaces

                if (coords.Length == 4)
                {
                    return new Size(int.Parse(coords[2]), int.Parse(coords[3]));
                }
            }
            return Size.Empty;
        }
	}

}
