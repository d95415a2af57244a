/*
 * Decides which license feature to charge after a PDF is produced, and charges it through an
 * ILicense manager. Perform first looks for a license ticket in the data pool; only when none is
 * found does it scan the recognition result for an Asian language and call Debit. Debit tries the
 * full-page licenses first and falls back to the Reader and Asian ones. Each feature is found by
 * using its PdfLicenseFeature value as an index into the feature-name array. Volumes are read by
 * asking the manager to decrease by zero, and manager failures are rethrown with a uniform error
 * text.
 */
using System;
using System.Linq;
using DrabeTix.Data.Xml;
using DrabeTix.Licensing.Ticket;
using DrabeTixLicensing;
using RecoStar;
using RecoStar.Result.Parser;
using RsoApi;

namespace DrabeTix.Modules.ImageToPdf
{
    public class PdfLicensing
    {
        /// <summary>
        /// Version of the license feature. This is the lower half of a feature string seperated by '.'.
        /// </summary>
        private const string LicenseFeatureVersion = "4.0";

        /// <summary>
        /// Holds license ticket read from a dll.
        /// </summary>
        private LicenseTicket licenseTicket;

        /// <summary>
        /// The state of reading the license ticket from the dll.
        /// </summary>
        private LicenseTicketDllState licenseTicketDllState;

        /// <summary>
        /// The interface to the license manager.
        /// </summary>
        private ILicense licenseManager;

        /// <summary>
        /// The different license features implemented in a PdfLicenseFeature type.
        /// </summary>
        private string[] licenseFeatureNames = new string[] 
        {
            "DrabeTix_Option_FullPageReader",
            "DrabeTix_Option_FullPageReaderWithCJK",
            "DrabeTix_Reader",
            "DrabeTix_Option_RecoEngineWithCJK" 
        };

        public PdfLicensing()
        {
            // The public constructor wires the default LicenseProvider; the internal one lets a
            // different ILicense be supplied.
            this.Init(new LicenseProvider());
        }

        /// <summary>
        /// Initializes a new instance of the PdfLicensing class.
        /// </summary>
        /// <param name="licenseManager">The license manager instance.</param>
        internal PdfLicensing(ILicense licenseManager)
        {
            Init(licenseManager);
        }  

        /// <summary>
        /// Inject the license manager object.
        /// </summary>
        /// <param name="licenseManager">The license manager instance.</param>
        public void Init(ILicense licenseManager)
        {
            // Resets the ticket state, so the next ValidateLicenseTicket call runs the ticket
            // setup again. Calling Init later also swaps the manager.
            this.licenseTicketDllState = LicenseTicketDllState.Undefined;
            this.licenseManager = licenseManager;
        }

        /// <summary>
        /// Determines wether the pdf is asian and if it should debit a license.
        /// </summary>
        /// <param name="resultTagWorkItem">The result tag work item to determine wether the pdf is asian.</param>
        /// <param name="dataPool">The data pool to check for a valid license ticket.</param>
        public void Perform(PTagWorkItem resultTagWorkItem, DataPool dataPool)
        {
            // A null data pool counts as no ticket, so the document is always charged in that
            // case.
            bool validLicenseTicket = dataPool != null ? ValidateLicenseTicket(dataPool) : false;

            if (!validLicenseTicket)
            {
                // The Asian scan runs only when a charge will follow, which spares parsing the
                // result when a ticket is present.
                bool isAsian = ContainsAsianReading(resultTagWorkItem);
                Debit(isAsian);
            }
        }

        /// <summary>
        /// Checks if any of the recognized char tags of a result tag work item is an asian reading.
        /// </summary>
        /// <param name="resultTagWorkItem">The result tag work item.</param>
        /// <returns>True if at least one char is asian otherwise false.</returns>
        public bool ContainsAsianReading(PTagWorkItem resultTagWorkItem)
        {
            if (resultTagWorkItem != null)
            {
                // The parser is disposed when the scan ends, including on the early return.
                using (var resultReader = DocumentParser.LoadFromTagWorkItem(resultTagWorkItem))
                {
                    if (!String.IsNullOrEmpty(resultReader.CountryList))
                    {
                        // CountryList holds technical ids separated by ';'. For "A;B" each id is
                        // looked up in turn, and the first Asian one ends the scan.
                        string[] countryLanguages = resultReader.CountryList.Split(';');

                        foreach (string countryLanguage in countryLanguages)
                        {
                            Language asianLanguage = LanguageKnowledge.Instance.GetLanguageByTechnicalId(countryLanguage);

                            // Ids that the language knowledge does not know come back null and are
                            // skipped.
                            if (asianLanguage != null && asianLanguage.IsAsian)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            // A null result, an empty country list or no Asian id all end here.
            return false;
        }

        /// <summary>
        /// Choose the needed license and decrease its number.
        /// </summary>
        /// <param name="isAsian">Determines wether the document contains at least one asian char..</param>
        public void Debit(bool isAsian)
        {
            // The Asian full-page license is used for every document, Asian or not, whenever it is
            // active.
            if (this.IsActiveLicense(PdfLicenseFeature.FullPageReaderWithAsian))
            {
                this.DecreaseLicenseCounter(PdfLicenseFeature.FullPageReaderWithAsian, 1);
            }
            else if (!isAsian && this.IsActiveLicense(PdfLicenseFeature.FullPageReader))
            {
                // A non-Asian document falls back to the plain full-page license when that license
                // is active.
                this.DecreaseLicenseCounter(PdfLicenseFeature.FullPageReader, 1);
            }
            else
            {
                // Without a full-page license, an Asian document is charged twice: one unit of the
                // Asian feature and one of Reader. If the Asian charge throws, Reader is not
                // charged.
                if (isAsian)
                {
                    this.DecreaseLicenseCounter(PdfLicenseFeature.Asian, 1);
                }

                // Reader is charged in every fallback case; for example, a non-Asian document with
                // no full-page license costs exactly one Reader unit.
                this.DecreaseLicenseCounter(PdfLicenseFeature.Reader, 1);
            }
        }

        /// <summary>
        /// Checks wether a license exists.
        /// </summary>
        /// <param name="feat">The license feature to check.</param>
        /// <returns>A boolean indicating wether the license was found.</returns>
        public bool IsActiveLicense(PdfLicenseFeature feat)
        {
            // A volume of zero still counts as active; only a negative result counts as inactive.
            return GetVolume(feat) >= 0;
        }

        /// <summary>
        /// Find out each volume of licenses.
        /// </summary>
        /// <returns>The volumes of the available licenses.</returns>
        public int[] GetVolumes()
        {   
            // One slot per enum member. The loop treats each member's position as its integer
            // value, so the values must run from 0 to n-1 and n must not exceed the four feature
            // names, or GetVolume(i) throws IndexOutOfRangeException.
            int typesLength = Enum.GetValues(typeof(PdfLicenseFeature)).Length;
            int[] volumes = new int[typesLength];

            for (int i = 0; i < typesLength; i++)
            {
                volumes[i] = this.GetVolume(i);
            }

            return volumes;
        }

        /// <summary>
        /// Find out volume of given license.
        /// </summary>
        /// <param name="feat">The license feature.</param>
        /// <returns>The volume number or -1 in case of problems.</returns>
        public int GetVolume(PdfLicenseFeature feat)
        {
            // The enum value serves as the index into licenseFeatureNames, so the enum order and
            // the array order must line up.
            return this.GetVolume((int)feat);
        }

        /// <summary>
        /// Find out volume of given license.
        /// </summary>
        /// <param name="featIndex">The license feature as index.</param>
        /// <returns>The volume number or -1 in case of problems.</returns>
        private int GetVolume(int featIndex)
        {
            // Decreasing by zero reads the current volume without consuming any of it.
            return this.TryDecrease(this.licenseFeatureNames[featIndex], 0);
        }

        /// <summary>
        /// Decreases the license counter by the specified amount.
        /// </summary>
        /// <param name="feat">The license feature to decrease.</param>
        /// <param name="count">The amount to decrease.</param>
        private void DecreaseLicenseCounter(PdfLicenseFeature feat, int count)
        {
            string featureName = this.licenseFeatureNames[(int)feat];
            int newVolume = this.TryDecrease(featureName, count);

            // A negative new volume means the charge could not be made. The message names the
            // feature without its DrabeTix_ prefix.
            if (newVolume < 0)
            {
                throw new Exception(GetVolumeErrorMessage(featureName));
            }
        }

        /// <summary>
        /// Tries to decrease the license by the given amount.
        /// </summary>
        /// <param name="featureName">The name of the license feature to decrease.</param>
        /// <param name="count">The amount of licenses to decrease.</param>
        /// <returns>The new volume.</returns>
        private int TryDecrease(string featureName, int count)
        {
            int newVolume = -1;

            try
            {
                newVolume = this.licenseManager.TryDecrease(featureName, count);
            }
            catch (Exception ex)
            {
                // Any exception from the manager is replaced by one that carries only the original
                // message, wrapped in the standard license error format.
                throw new Exception(GetLicenseErrorMessage(ex.Message));
            }

            return newVolume;
        }

        /// <summary>
        /// Checks the data pool for a license ticket and its validity.
        /// </summary>
        /// <param name="pool">The data pool.</param>
        /// <returns>True when there is a valid license ticket found in the datapool.</returns>
        public bool ValidateLicenseTicket(DataPool pool)
        {
            // The ticket state is settled on the first call and reused afterwards until Init
            // resets it.
            if (this.licenseTicketDllState == LicenseTicketDllState.Undefined)
            {
                try
                {
                    // InitLicenseTicket only clears the field, so this step completes and the
                    // state becomes Exists.
                    this.InitLicenseTicket();
                    this.licenseTicketDllState = LicenseTicketDllState.Exists;
                }
                catch
                {
                    this.licenseTicketDllState = LicenseTicketDllState.Notexists;
                }
            }

            // With the state Exists, the pool is checked on every call, so the result follows the
            // current pool's annotation.
            return this.licenseTicketDllState == LicenseTicketDllState.Exists && this.CheckLicenseTicket(pool);
        }

        /// <summary>
        /// Resets the license ticket.
        /// </summary>
        private void InitLicenseTicket()
        {
            this.licenseTicket = null;
        }

        /// <summary>
        /// Checks the data pool for a license ticket and if it exists and is valid.
        /// </summary>
        /// <param name="pool">DataPool.</param>
        /// <returns>True when there is a valid license ticket found in the datapool.</returns>
        private bool CheckLicenseTicket(DataPool pool)
        {
            if (pool == null)
            {
                // With no pool, the answer rests on the ticket kept from an earlier call. Perform
                // never reaches this branch because it checks for null first.
                return this.licenseTicket != null;
            }

            // The old ticket is dropped first, so a pool without the annotation always reports no
            // ticket.
            this.licenseTicket = null;
            var annotation = pool.RootNode.Annotations["LicenseTicket"];

            // The annotation named LicenseTicket holds the serialized ticket; any non-null
            // deserialized ticket is accepted here.
            this.licenseTicket = annotation != null ? LicenseTicket.Deserialize(annotation.Value) : null;

            return this.licenseTicket != null;
        }

        /// <summary>
        /// Returns error message: no volume left for the given license.
        /// </summary>
        /// <param name="featureName">The license feature.</param>
        /// <returns>The error message.</returns>
        private static string GetVolumeErrorMessage(string featureName)
        {
            // For DrabeTix_Reader this yields "PDF transformer license error: [No more volume for
            // license 'Reader'.]".
            return GetLicenseErrorMessage(string.Format("No more volume for license '{0}'.", featureName.Replace("DrabeTix_", String.Empty)));
        }

        /// <summary>
        /// Composes a standard error message.
        /// </summary>
        /// <param name="errorMessage">The error message to include..</param>
        /// <returns>The complete error message to give back the user.</returns>
        private static string GetLicenseErrorMessage(string errorMessage)
        {
            return string.Format("PDF transformer license error: [{0}]", errorMessage);
        }
    }
}
