/*
 * Defines an HR document classification application with a single ClassificationFunction driven by
 * the ClassificationHR.ipj file, seven class codes and their display names. The constructor also
 * fills that function's combo box list with one item per class, pairing each code with the display
 * name at the same index.
 */
namespace Bob
{
    public class HRClassificationApplication : BobApplication
    {
        #region Private members

        /// <summary>
        /// Classes
        /// </summary>
        private static string[] Classes => new string[]
        {
          "/OTBC/5CL2",
          "/OTBC/5EC2",
          "/OTBC/5I92",
          "/OTBC/5EA2",
          "/OTBC/5LA2",
          "/OTBC/5RE2",
          "/OTBC/5TF2"
        };

        /// <summary>
        /// Classes for display
        /// </summary>
        private static string[] ClassesDisplay => 
          new string[] { 
            "Unclassified",
            "Employment Contract",
            "I-9 Form",
            "Employment Application",
            "Internal Letter of Application",
            "Resume",
            "W-4 Tax Form"
          };

        #endregion
        #region Public members

        /// <summary>
        /// Default constructor, using all-language capable format interpretator
        /// </summary>
        public HRClassificationApplication()
          : this(IXRARIX.Base.MemberParams.formatInterpretationList)
        {
        }

        /// <summary>
        /// Constructor using dedicated languages
        /// </summary>
        /// <param name="cultures">list of cultures to be used</param>
        public HRClassificationApplication(string[] cultures)
          : base(cultures)
        {
            // Classes and ClassesDisplay are expression-bodied properties, so each read builds a
            // new array with the same values.
            var classificationFunction = new ClassificationFunction("Classification",
              new ClassificationParams
              {
                  DseFiles = new[] { "ClassificationHR.ipj" },
                  Classes = Classes,
                  ClassesDisplay = ClassesDisplay,
              });
            BobFunctions = new BobFunction[]
            {
                classificationFunction
            };

            // The list is replaced before filling, so it holds exactly the seven pairs; for
            // example, index 1 gives /OTBC/5EC2 shown as Employment Contract. ClassesDisplay must
            // have at least as many entries as Classes or the loop throws
            // IndexOutOfRangeException.
            classificationFunction.PresentationProperties.ComboBoxSettings.List = 
              new System.Collections.Generic.List<DalmeVia.Common.ComboBoxItem>();
            for (int i = 0; i < Classes.Length; i++)
            {
                classificationFunction.PresentationProperties.ComboBoxSettings.List.Add(
                  new DalmeVia.Common.ComboBoxItem(Classes[i], ClassesDisplay[i]));
            }
        }
        #endregion
    }
}
