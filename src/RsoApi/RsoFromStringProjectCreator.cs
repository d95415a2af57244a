/*
 * Builds a project from a caller-supplied string instead of assembling operators in code. The
 * string is parsed as XML when it starts with "<" and is loaded as a file when it is an absolute
 * path to an existing file; anything else throws. Only the country is applied afterwards, and
 * SetRuntimeParameter changes nothing.
 */
using System;
using System.Linq;
using RecoStar;
using System.IO;
using RecoStar.Parameter.Recognition;

namespace RsoApi
{
    [RsoProjectCreatorType("RsoApi.RsoFromStringProjectCreator")]
    public class RsoFromStringFieldDescription : RsoFieldDescription
    {
        private String projectString = "";

        public String ProjectString
        {
            get
            {
                return projectString;
            }
            set
            {
                projectString = value;
            }
        }
    }

    public class RsoFromStringProjectCreator : IRsoProjectCreator
    {

        #region IRsoProjectCreator Members

        public PProject CreateProject(RsoFieldDescription fieldDescription)
        {
            RsoFromStringFieldDescription description = fieldDescription as RsoFromStringFieldDescription;

            // A null fieldDescription also fails this check.
            if (!(fieldDescription is RsoFromStringFieldDescription))
            {
                throw new ArgumentOutOfRangeException("Creating project failed, wrong type of fieldDescription");
            }

            RsoMessageHandler messageHandler = RsoMessageHandler.Instance;
            // Both a null and an empty string are rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(description.ProjectString))
            {
                throw new ArgumentNullException("RsoFromStringProjectCreator: RecoStar project string not set!");
            }
            string projectString = description.ProjectString;
            PProject finalProject;

            // Only a string whose first character is "<" counts as XML, so text with leading
            // whitespace falls through to the path checks.
            if (projectString.StartsWith("<"))
            {
                finalProject = PProject.FromString(projectString);
            }
            else if (Path.IsPathRooted(projectString))
            {
                if (File.Exists(projectString))
                {
                    finalProject = PProject.LoadFromFile(projectString);
                }
                else
                {
                    throw new FileNotFoundException(String.Format("RsoFromStringProjectCreator: RecoStar project file {0} does not exist.", projectString));
                }
            }
            else
            {
                // Relative paths and plain names end here even when such a file exists.
                throw new ArgumentException(String.Format("RsoFromStringProjectCreator: RecoStar project string {0} not valid.", projectString));
            }

            // set country? It might be the FormOperator or a FullpageOperator!!!
            if (!string.IsNullOrEmpty(fieldDescription.Country))
            {
                // If the top-level operator is neither a FormOperator nor a FullPageOperator, the
                // country is silently left unset.
                if (finalProject.Operator is FormOperator)
                {
                    (finalProject.Operator as FormOperator).Country = fieldDescription.Country;
                }
                else if (finalProject.Operator is FullPageOperator)
                {
                    (finalProject.Operator as FullPageOperator).Country = fieldDescription.Country;
                }
            }

            return finalProject;
        }

        public void SetRuntimeParameter(RsoFieldDescription fieldDescription, PProject project)
        {
            // nothing to do, we cannot change things in project loaded from file!
        }
        #endregion
    }
}
