using System.Collections.Generic;
using System.ComponentModel;
using RsoApi;
using DrabeTix.Data.Xml;

namespace DrabeTix.Splitter
{
    /// <summary>
    /// Settings for clsSplitter
    /// </summary>
    public class SplitterSettings : INotifyPropertyChanged
    {
        #region Private member

        /// <summary>
        /// Path to the RecoStar project
        /// </summary>
        private string projectName = SplitterHelper.StdRecoStarProjectName;

        /// <summary>
        /// Name of the module which is splitting the images
        /// </summary>
        /// <remarks>This information is used for trace files</remarks>
        private string moduleName = "Splitter";

        /// <summary>
        /// Directory for backup file
        /// </summary>
        private string baseDir = string.Empty;

        /// <summary>
        /// Cache directory of splitter
        /// </summary>
        private string cacheDir = string.Empty;

        /// <summary>
        /// Image preprocessing and binarization for layout analysis
        /// </summary>
        private ImagingMode ippMode = ImagingMode.IPP_BIN;

        /// <summary>
        /// Create upright image
        /// </summary>
        private bool createUprightImage = true;

        /// <summary>
        /// Country codes
        /// </summary>
        private List<Language> countries;

        /// <summary>
        /// Image is upright oriented
        /// </summary>
        private bool isUprightImage;

        /// <summary>
        /// Output image
        /// </summary>
        private string outputImage = string.Empty;

        /// <summary>
        /// The stopSplitPage
        /// </summary>
        private int stopSplitPage;

        /// <summary>
        /// SplitLastPages
        /// </summary>
        private int splitLastPages;

        /// <summary>
        /// Should a backup of incoming image be made
        /// </summary>
        private bool backupImageBeforeSplit;

        /// <summary>
        /// OnErrorUseSurrogateImage
        /// </summary>
        private bool onErrorUseSurrogateImage;

        /// <summary>
        /// RemoveETextfromTiffInput
        /// </summary>
        private bool removeETextfromTiffInput = true;

        #endregion Private member

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SplitterSettings"/> class.
        /// </summary>
        public SplitterSettings()
        {
            // Countries starts as an empty list rather than null, so Initialize gets a list even
            // when the setter is never used.
            this.countries = new List<Language>();
        }

        #endregion Constructor

        #region Public properties

        /// <summary>
        /// Gets or sets the RecoStar project name
        /// </summary>
        /// <value>
        /// The name of the project.
        /// </value>
        public string ProjectName
        {
            // Initialize combines this name with BaseDir to find the file used by the reference,
            // upright and output projects. Unlike most properties here, it raises no
            // PropertyChanged.
            get { return this.projectName; }
            set { this.projectName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the module.
        /// </summary>
        /// <value>
        /// The name of the module.
        /// </value>
        public string ModuleName
        {
            get { return this.moduleName; }
            set { this.moduleName = value; }
        }

        /// <summary>
        /// Gets or sets the base directory.
        /// </summary>
        /// <value>
        /// The base directory.
        /// </value>
        public string BaseDir
        {
            // BaseDir is also used to find the fixed JPEG compression project.
            get { return this.baseDir; }
            set { this.baseDir = value; }
        }

        /// <summary>
        /// Gets or sets the cache directory.
        /// </summary>
        /// <value>
        /// The cache directory.
        /// </value>
        public string CacheDir
        {
            get { return this.cacheDir; }
            set { this.cacheDir = value; }
        }

        /// <summary>
        /// Gets or sets the countries.
        /// </summary>
        /// <value>
        /// The countries.
        /// </value>
        [Browsable(false)]
        public List<Language> Countries
        {
            get { return this.countries; }
            set
            {
                // PropertyChanged is raised on every assignment, even of the same list. Changing
                // the list in place raises nothing.
                this.countries = value;
                this.NotifyPropertyChanged("Countries");
            }
        }

        /// <summary>
        /// Gets or sets the mode of image preprocessing and binarization for layout analysis.
        /// </summary>
        /// <value>
        /// The image processing mode.
        /// </value>
        [Browsable(false)]
        public ImagingMode IppMode
        {
            get { return this.ippMode; }
            set
            {
                // PropertyChanged is raised only when the value actually changes.
                if (value != this.ippMode)
                {
                    this.ippMode = value;
                    this.NotifyPropertyChanged("IppMode");
                }
            }
        }

        /// <summary>
        /// if set to <c>true</c> [create upright image].
        /// </summary>
        [Browsable(false)]
        public bool CreateUprightImage
        {
            // Combined with IppMode this decides auto double resolution. Example: IPP_BIN with
            // true gives auto double; IPP_NO with true does not.
            get { return this.createUprightImage; }
            set
            {
                if (value != this.createUprightImage)
                {
                    this.createUprightImage = value;
                    this.NotifyPropertyChanged("CreateUprightImage");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is upright image.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is upright image; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        public bool IsUprightImage
        {
            // This only matters when CreateUprightImage is true; otherwise no autorotation is
            // requested either way.
            get { return this.isUprightImage; }
            set
            {
                if (value != this.isUprightImage)
                {
                    this.isUprightImage = value;
                    this.NotifyPropertyChanged("IsUprightImage");
                }
            }
        }

        /// <summary>
        /// Gets or sets the output image.
        /// </summary>
        /// <value>
        /// The output image.
        /// </value>
        [Wiring(WiringDirection.Out, "Image")]
        public string OutputImage
        {
            get { return this.outputImage; }
            set
            {
                if (value != this.outputImage)
                {
                    this.outputImage = value;
                    this.NotifyPropertyChanged("OutputImage");
                }
            }
        }

        /// <summary>
        /// Gets or sets the stopSplitPage.
        /// </summary>
        /// <value>
        /// The The stopSplitPage.
        /// </value>
        public int StopSplitPage
        {
            // Values are stored unchecked, including zero and negatives.
            get { return this.stopSplitPage; }
            set
            {
                if (this.stopSplitPage != value)
                {
                    this.stopSplitPage = value;
                    this.NotifyPropertyChanged("StopSplitPage");
                }
            }
        }

        /// <summary>
        /// Gets or sets the SplitLastPages.
        /// </summary>
        /// <value>
        /// The The SplitLastPages.
        /// </value>
        public int SplitLastPages
        {
            get { return this.splitLastPages; }
            set
            {
                if (this.splitLastPages != value)
                {
                    this.splitLastPages = value;
                    this.NotifyPropertyChanged("SplitLastPages");
                }
            }
        }

        /// <summary>
        /// Should a backup of incoming image be made
        /// </summary>
        [Browsable(false)]
        public bool BackupImageBeforeSplit
        {
            get { return this.backupImageBeforeSplit; }
            set
            {
                if (value != this.backupImageBeforeSplit)
                {
                    this.backupImageBeforeSplit = value;
                    this.NotifyPropertyChanged("BackupImageBeforeSplit");
                }
            }
        }

        /// <summary>
        /// OnErrorUseSurrogateImage
        /// </summary>
        [Browsable(false)]
        public bool OnErrorUseSurrogateImage
        {
            // Initialize reads this once, so later changes do not reach an engine that is already
            // initialized.
            get { return this.onErrorUseSurrogateImage; }
            set
            {
                if (value != this.onErrorUseSurrogateImage)
                {
                    this.onErrorUseSurrogateImage = value;
                    this.NotifyPropertyChanged("OnErrorUseSurrogateImage");
                }
            }
        }

        /// <summary>
        /// RemoveETextfromTiffInput
        /// </summary>
        [Browsable(false)]
        public bool RemoveETextfromTiffInput
        {
            get { return this.removeETextfromTiffInput; }
            set
            {
                if (value != this.removeETextfromTiffInput)
                {
                    this.removeETextfromTiffInput = value;
                    this.NotifyPropertyChanged("RemoveETextfromTiffInput");
                }
            }
        }

        #endregion Public properties

        #region Event handler

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called when property changed.
        /// </summary>
        /// <param name="info">The info.</param>
        protected void NotifyPropertyChanged(string info)
        {
            // Nothing is raised when there is no subscriber.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }


        #endregion
    }
}
