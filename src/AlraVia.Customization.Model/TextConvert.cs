using System.Collections.Generic;

using AlraVia.Customization.Model.DataDict;

namespace AlraVia.Customization.Model
{
    /// <summary>
    /// Provides constant string for DataDict classes
    /// </summary>
    public class TextConvert
    {
        /// <summary>
        /// The empty static constructor keeps the type from being marked beforefieldinit, so static
        /// initialization happens at first use.
        /// </summary>
        static TextConvert()
        { }

        private static IDictionary<string, DefaultDelivery> textToModelDefaultDeliveryMap;

        /// <summary>
        /// Map between Text and Model constant for type DefaultDelivery
        /// </summary>
        public static IDictionary<string, DefaultDelivery> TextToModelDefaultDeliveryMap
        {
            get
            {
                // The maps are built on first access without locking, so two threads can each
                // build one; both results hold the same entries.
                if (null == textToModelDefaultDeliveryMap)
                {
                    textToModelDefaultDeliveryMap = new Dictionary<string, DefaultDelivery>();

                    // The keys are exact and case-sensitive; looking up a text that is not listed
                    // throws KeyNotFoundException.
                    textToModelDefaultDeliveryMap["Default_Rendition"] = DefaultDelivery.Default;
                    textToModelDefaultDeliveryMap["Original_Rendition"] = DefaultDelivery.Original;
                }

                return textToModelDefaultDeliveryMap;
            }
        }

        private static IDictionary<DefaultDelivery, string> modelToTextDefaultDeliveryMap;

        /// <summary>
        /// Map between Model and Text constant for type DefaultDelivery
        /// </summary>
        public static IDictionary<DefaultDelivery, string> ModelToTextDefaultDeliveryMap
        {
            get
            {
                if (null == modelToTextDefaultDeliveryMap)
                {
                    modelToTextDefaultDeliveryMap = new Dictionary<DefaultDelivery, string>();

                    // fill the reverse map by transposing of text to model map
                    foreach (KeyValuePair<string, DefaultDelivery> envelope in TextToModelDefaultDeliveryMap)
                    {
                        modelToTextDefaultDeliveryMap[envelope.Value] = envelope.Key;
                    }
                }

                return modelToTextDefaultDeliveryMap;
            }
        }

        private static IDictionary<string, VersioningBehaviour> textToModelVersioningBehaviorMap;

        /// <summary>
        /// Map between Text and Model constant for type VersioningBehaviour
        /// </summary>
        public static IDictionary<string, VersioningBehaviour> TextToModelVersioningBehaviorMap
        {
            get
            {
                if (null == textToModelVersioningBehaviorMap)
                {
                    textToModelVersioningBehaviorMap = new Dictionary<string, VersioningBehaviour>();

                    // Uses the same lazy pattern as the delivery maps; these three texts are the
                    // only accepted inputs.
                    textToModelVersioningBehaviorMap["Entity_Property"] = VersioningBehaviour.EntityProperty;
                    textToModelVersioningBehaviorMap["Freezable_Property"] = VersioningBehaviour.FreezableProperty;
                    textToModelVersioningBehaviorMap["Unfreezable_Property"] = VersioningBehaviour.UnfreezableProperty;
                }

                return textToModelVersioningBehaviorMap;
            }
        }

        private static IDictionary<VersioningBehaviour, string> modelToTextVersioningBehaviorMap;

        /// <summary>
        /// Map between Model and Text constant for type VersioningBehaviour
        /// </summary>
        public static IDictionary<VersioningBehaviour, string> ModelToTextVersioningBehaviorMap
        {
            get
            {
                if (null == modelToTextVersioningBehaviorMap)
                {
                    modelToTextVersioningBehaviorMap = new Dictionary<VersioningBehaviour, string>();

                    // fill the reverse map by transposing of text to model map
                    foreach (KeyValuePair<string, VersioningBehaviour> envelope in TextToModelVersioningBehaviorMap)
                    {
                        modelToTextVersioningBehaviorMap[envelope.Value] = envelope.Key;
                    }
                }

                return modelToTextVersioningBehaviorMap;
            }
        }

    }
}
