/*
 * Holds a field's automation settings: a highlighting flag, a norm GUID and a practice. Setting
 * PracticeId looks the practice up through PracticeManager and can change Practice.
 */
using System;

namespace DalmeVia.Common
{
    [Serializable]
    public class AutomationProperties : IAutomationProperties
    {
        public bool EnableHighlighting { get; set; }

        private string practiceId=string.Empty;
        public AutomationProperties()
        {
            EnableHighlighting = true;
            NormGuid = string.Empty;
            PracticeId = string.Empty;
        }
        
        /// <summary>
        /// this() runs first and sets PracticeId to empty, which clears Practice. The practice
        /// argument is then assigned directly, so practiceId stays empty even when Practice is not
        /// null.
        /// </summary>
        public AutomationProperties(string normGuid, Practice practice) : this()
        {
            NormGuid = normGuid;
            Practice = practice;
        }

        public string NormGuid { get; set; }
        public string PracticeId
        {
            get => practiceId;
            set
            {
                practiceId = value;
                if (string.IsNullOrEmpty(practiceId))
                {
                    this.Practice = null;
                }
                else
                {
                    // The lookup result is kept only if it is null or its Group is not "BOB". An
                    // id that resolves to a BobParams (Group "BOB") leaves Practice at its
                    // previous value, while practiceId still changes.
                    Practice practice = PracticeManager.Instance.GetPractice(practiceId);
                    if (practice==null || practice.Group!="BOB")this.Practice = practice;
                }
            }
        }
        public Practice Practice { get; set; }
    }
}
