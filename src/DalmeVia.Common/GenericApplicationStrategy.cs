/*
 * Sets up a custom-document project for one country. The constructor that takes a
 * CountryDisplayItem builds the Country from its node, takes its name and id, hands it to the
 * private GenericStrategy, and builds a Language from the country's data. The parameterless
 * constructor keeps Westeuropa and does not set the strategy's Country. Execute stores the
 * language on the project, calls ConfigureEnvironment, which does nothing here, and replaces all
 * output channels with a single database channel named "Generic" that is bound to that strategy.
 * Delete removes the project's repositories and databases before the base deletion runs.
 */
using ProjectBaseBCC;
using DrabeTix.Runtime;
using DrabeTix.Data.Xml;
using DalmeVia.Common.Properties;
using Microsoft.Win32;
using System.Xml.XPath;
using DrabeTix.Diagnostics.Tracing;

namespace DalmeVia.Common
{
    public class GenericApplicationStrategy : BaseApplicationStrategy
    {
        public static string SolutionDisplayName { get { return "Custom documents"; } }
        public static bool CanMultiCountry { get { return false; } }

        protected Language language = Language.Westeuropa;

        protected ClassificationProperties classificationProperties = new ClassificationProperties();
        public override ClassificationProperties ClassificationProperties
        {
            get { return classificationProperties; }
            set { classificationProperties = value; }
        }

        GenericStrategy genericDocumentTypeStrategy = new GenericStrategy();

        public GenericApplicationStrategy() { }

        public GenericApplicationStrategy(CountryDisplayItem selectedCountry)
        {
            Country country = Country.CreateCountry(Country.GetCountryNode(selectedCountry));
            this.name = country.Name;
            this.id = country.Id;
            this.genericDocumentTypeStrategy.Country = country;

            this.language = new Language(country.LanguageName, country.Drabetix, country.MultiCountryParseCultures);
        }

        #region BaseInvoiceStrategy Members

        public override void Execute(Project project)
        {
            //configures the current language permanently
            project.Language = this.language;

            ConfigureEnvironment(project);

            //initialize and configure foundational project options
            project.OutputChannels.Clear();
            OutputChannel outputChannel = project.CreateNewOutputChannel(DataSourceType.Database, this.genericDocumentTypeStrategy, "Generic");
            project.OutputChannels.Add(outputChannel);
            project.GroupColors = ProjectManager.Instance.GroupColors;
        }

        public override void ConfigureEnvironment(Project project)
        {
        }

        public override void Delete(Project project)
        {
            project.DeleteArtAndActRepositories();
            DeleteDatabases(project.Descriptor, SourceType.Database);

            base.Delete(project);
        }
        #endregion

        /// <summary>
        /// Returns false only when classification by separation sheet is enabled while separation
        /// is either not automatic or not in patch-code mode. The static text below is the message
        /// for that case.
        /// </summary>
        public bool patchCodeClassificationCheck()
        {
            if (this.ClassificationProperties.EnableFromSeparationSheet)
            {
                if (!this.SeparationProperties.Automatic || (this.SeparationProperties.SeparationMode != SeparationModes.Patchcode))
                {
                    return false;
                }
            }

            return true;
        }
        public static string patchCodeClassificationCheckFailureText = "Classification by patch code sheet will work in combination with separation by patch code sheets only.\nSelect 'Document separation by patchcode sheets' (Profile Settings -> Separation) or deactivate 'Document classification by patch code sheet'";
    }
}
