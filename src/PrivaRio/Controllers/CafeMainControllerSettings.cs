/*
 * Holds eighteen public boolean flags, all defaulting to true, and three public strings, all
 * defaulting to empty, with no logic of its own.
 */
namespace AlraVia.Cafe.Controllers
{
    public class CafeMainControllerSettings
    {
        /// <summary>
        /// Since every flag starts true, a new instance has everything enabled until individual
        /// fields are set to false.
        /// </summary>
        public bool hasExitAction = true;
        public bool hasSaveAction = true;
        public bool hasApplyAction = true;

        public bool hasUndoAction = true;
        public bool hasRedoAction = true;
        public bool hasCutAction = true;
        public bool hasCopyAction = true;
        public bool hasPasteAction = true;
        public bool hasDeleteAction = true;

        public bool hasBackAction = true;
        public bool hasForwardAction = true;

        public bool hasShowOptionsAction = true;
        public bool hasShowContextHelpAction = true;
        public bool hasShowHelpAction = true;
        public bool hasShowAboutBoxAction = true;

        public bool hasNavigationArea = true;
        public bool hasPropertiesArea = true;
        public bool hasAssistanceArea = true;

        /// <summary>
        /// These start as empty strings rather than null, so they read as null only if null is
        /// assigned.
        /// </summary>
        public string helpFileName = "";
        public string mainHelpKeyword = "";
        public string optionsHelpKeyword = "";
    }
}
