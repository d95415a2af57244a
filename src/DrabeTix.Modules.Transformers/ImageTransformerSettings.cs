/*
 * Adds an IPP file name to the inherited splitter settings, starting from SplitterHelper's
 * standard project name and raising a change notification whenever a different name is set.
 */
using System;
using DrabeTix.Splitter;

namespace DrabeTix.Modules.Transformers
{
    /// <summary>
    /// Settings zum ImageTransformer
    /// </summary>
    public class ImageTransformerSettings : SplitterSettings
    {
        #region Instanzmethoden/Konstruktoren

        public ImageTransformerSettings()
            : base()
        {
        }

        #endregion




        #region Instanz/Felder

        string ippFile = SplitterHelper.StdRecoStarProjectName;

        #endregion // Instanz/Felder

        #region Instanz/Eigenschaften

        /// <summary>
        /// Name des IPP-Files
        /// </summary>
        public string IppFile
        {
            get
            {
                return ippFile;
            }
            set
            {
                // Assigning the current value skips both the check and the notification, so no
                // event fires.
                if (value != ippFile)
                {
                    // Only the empty string is rejected here, reported as ArgumentNullException
                    // for IppFile.
                    if ((value == string.Empty))
                        throw new ArgumentNullException("IppFile");

                    ippFile = value;
                    // The notification follows the assignment, so listeners read the new name.
                    NotifyPropertyChanged("IppFile");
                }
            }
        }


        #endregion // Instanz/Eigenschaften
    }
}
