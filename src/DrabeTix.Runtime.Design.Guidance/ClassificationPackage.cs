/*
 * Runs a classification wizard as a guidance package. Init stores the project and settings, and
 * Execute later passes them to the wizard and shows it as a modal dialog. The other members return
 * fixed values or values derived from the runtime type.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using DrabeTix.Ide.WizardControl;

using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Design.Common;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.Design.Guidance.GuidanceIF;
using DrabeTix.Runtime;

using System.Reflection;
namespace DrabeTix.Runtime.Design.Guidance {
    [PackageDescriptionAttribute("Classification", "ISitemapExtension", "ClassificationPackage", "Sample Author")]
    public class ClassificationPackage : IGuidancePackage, IGuidanceSitemap {
        /// <summary>
        /// Nothing shown assigns this, so NewPipelineID always yields an empty string.
        /// </summary>
        private string newPipelineID = "";
        private SitemapProject sitemapProject;
        private IGuidanceSitemapSettings guidanceSitemapSettings;

        /// <summary>
        /// This overload ignores both arguments, so Execute would then hand the wizard null fields.
        /// </summary>
        public void Init(object sitemapProject, object GuidanceManagerSettings) {

        }
        public void Init(object sitemapProject, IGuidanceSitemapSettings guidanceSitemapSettings) {
            this.guidanceSitemapSettings = guidanceSitemapSettings;
            // The `as` cast gives null instead of throwing when the object is not a
            // SitemapProject.
            this.sitemapProject = sitemapProject as SitemapProject;
        }

        public bool Execute(object[] parameter) {
            ClassificationPackageWizard classificationWizard = new ClassificationPackageWizard(sitemapProject, guidanceSitemapSettings);
            // This blocks until the dialog closes; its result is discarded, and Execute reports
            // true either way.
            classificationWizard.ShowDialog();
            return true;
        }

        public bool IsExecutable() {
            return true;
        }

        public string SchemaDocument {
            // Assigned values are dropped, so reads always return an empty string.
            set { ; }
            get { return ""; }
        }

        public string NewPipelineID {
            get { return newPipelineID; }
        }

        public bool Show(object[] parameter) {
            return true;
        }

        public bool Check() {
            return false;
        }

        #region IGuidanceSitemap Members

        public string Name {
            get { return "Classification"; }
        }

        public string Description {
            get { return "Add classification to your project."; }
        }

        public string DescriptionShort {
            get { return ""; }
        }

        public string Assembly {
            // This uses the runtime type, so a subclass in another assembly reports that
            // assembly's full name.
            get { return System.Reflection.Assembly.GetAssembly(this.GetType()).FullName; }
        }

        public string Type {
            get { return this.GetType().FullName; }
        }

        public string Manufacturer {
            get { return ""; }
        }
        #endregion

    }
}
