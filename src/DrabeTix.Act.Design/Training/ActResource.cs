using DrabeTix.Act.Engine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using DrabeTix.Act.Core;
using System.Linq;

namespace DrabeTix.Act.Design.Training
{
    /// <summary>
    /// Represents any kind of document (train or neighbor) in the given Act train context.
    /// </summary>
    public class ActResource
    {
        private string name;
        private string displayClass;
        private string trainedClass;
        private int page;
        private int ocrQuality;
        private ActTrainResources actResources;
        private List<SourceInformation> sourceInformations;

        public ActResource() { }

        /// <summary>
        /// Created lazily with one entry per page, so the first access calls GetPageCount, which
        /// throws on this base class. Indexed by Page.
        /// </summary>
        internal List<SourceInformation> SourceInformations
        {
            get
            {
                if (sourceInformations == null)
                {
                    sourceInformations = new List<SourceInformation>();
                    for (int i = 0; i < GetPageCount(); i++)
                    {
                        sourceInformations.Add(new SourceInformation());
                    }
                }
                return sourceInformations;
            }
            set { sourceInformations = value; }
        }

        /// <summary>
        /// Gets the ACTResource object which knows the every ACTResource of one train.
        /// </summary>
        public ActTrainResources ActResources
        {
            get { return actResources; }
        }

        public virtual int Orientation
        {
            get { return SourceInformations[Page].Orientation; }
            set
            {
                // Normalised with %, so 450 becomes 90. A negative value keeps its sign: -90 % 360
                // is -90.
                int newOrientation = value % 360;
                SourceInformations[Page].Orientation = newOrientation;
            }
        }

        public ActResource(ActTrainResources actResources, int ocrQuality)
        {
            this.actResources = actResources;
            this.ocrQuality = ocrQuality;

        }

        /// <summary>
        /// Gets or sets the name of the ACTResource.
        /// The name is fetched from the first ImageSource.
        /// </summary>
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the the DisplayClass of the ACTResource. The DisplayClass is shown in the listview and can be modified by dragging the resource to another treeview item (class).
        /// </summary>
        public string DisplayClass
        {
            get { return displayClass; }
            set { displayClass = value; }
        }

        /// <summary>
        /// Gets or sets the the TrainedClass of the ACTResource. The TrainedClass is the class current in the actual act engine (KnowledgeBase).
        /// </summary>
        public string TrainedClass
        {
            get { return trainedClass; }
            set
            {
                // Setting the trained class also overwrites DisplayClass, so any pending display
                // change is discarded. Set DisplayClass after TrainedClass when both change.
                DisplayClass = trainedClass = value;
            }
        }

        /// <summary>
        /// Gets or sets the current selected page of the current resource.
        /// </summary>
        public virtual int Page
        {
            get { return page; }
            set { page = value; }
        }

        /// <summary>
        /// Gets the OCR quality of the actual page.
        /// </summary>
        public virtual int OcrQuality
        {
            get
            {
                return ocrQuality;
            }
        }

        /// <summary>
        /// These base implementations throw. Neighbor and train-document resources override them.
        /// </summary>
        public virtual int GetPageCount()
        {
            throw new ActException("The method or operation is not implemented.");
        }

        public virtual System.IO.Stream GetImageStream()
        {
            throw new ActException("The method or operation is not implemented.");
        }

        public virtual ClassificationInput GetContent()
        {
            throw new ActException("The method or operation is not implemented.");
        }

        public virtual void Delete()
        {
            throw new ActException("The method or operation is not implemented.");
        }

        public virtual void Train()
        {
            throw new ActException("The method or operation is not implemented.");
        }

        /// <summary>
        /// Appends the confidence from the fulltext XML to ocrQualities. Nothing is added when the
        /// node is missing. Load throws on an unreadable file, and int.Parse throws on non-integer
        /// text.
        /// </summary>
        public static void GetOcrQualityOfPage(List<int> ocrQualities, string fulltextFileName)
        {
            var document = new XmlDocument();
            document.Load(fulltextFileName);
            XmlNode node = document.SelectSingleNode("/drabetix/result/belravel/ocr/confidence");
            if (node != null)
            {
                int value = int.Parse(node.InnerText);
                ocrQualities.Add(value);
            }
        }

        /// <summary>
        /// Rounded mean, or 0 for an empty list. Math.Round rounds halves to even, so 80 and 85
        /// give 82.5, which becomes 82.
        /// </summary>
        public static int GetOcrQualitiesAverage(List<int> ocrQualities)
        {
            int sum = 0;
            int ocrQuality = 0;
            if (ocrQualities.Count > 0)
            {
                foreach (int value in ocrQualities)
                {
                    sum += value;
                }
                double quality = (double)sum / (double)ocrQualities.Count;
                ocrQuality = (int)Math.Round(quality);
            }
            return ocrQuality;
        }
    }
}
