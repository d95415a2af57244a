/*
 * Builds the readable details text for a failed feature check: an explanation loaded from
 * resources that names the checked feature set and, when an active set is known, the active set,
 * the value found and the value expected, followed by every feature that active set defines.
 */
namespace BELRAVEL.Exceptions{
    using System;
    using System.Text;
    using System.Collections.Generic;
    using BELRAVEL.Features;
    using BELRAVEL.Data.Crypt;



    public partial class FeatureCheckException : Exception, IHasDetails
	{
		/// <summary>
		/// Expected and found values may be null; they are shown through SafeToString.
		/// </summary>
		private object m_ExpectedValue;
        private object m_GotValue;
        private string m_ActiveFeatureSet;
        private string m_FeatureSetName; 


        /// <summary>
        /// With no active set name, only the shorter "Empty" message is used, with the checked
        /// set's name. Otherwise the format arguments go in the order set name, active set, found
        /// value, expected value.
        /// </summary>
        public virtual string Details
		{
			get
			{
				string sV2 = FeatureCheckException.SafeToString(this.m_ExpectedValue);
				string sV3 = FeatureCheckException.SafeToString(this.m_GotValue);
				string str;
				if (string.IsNullOrEmpty(this.m_ActiveFeatureSet))
				{
					str = string.Format(Crypter.LoadResourceString("FeatureCheckExceptionExplainationEmpty"), this.m_FeatureSetName);
				}
				else
				{
					str = string.Format(Crypter.LoadResourceString("FeatureCheckExceptionExplaination"), new object[] { this.m_FeatureSetName, this.m_ActiveFeatureSet, sV3, sV2 });
				}
				StringBuilder builder = new StringBuilder(str);            
				if (!string.IsNullOrEmpty(this.m_ActiveFeatureSet))
				{
					// The list of defined features is appended only if the active set is still
					// registered and has at least one entry.
					FeatureSet featureSet = FeaturesManager.Instance.GetFeatureSet(this.m_ActiveFeatureSet);
					if ((featureSet != null) && (featureSet.Features.Count > 0))
					{
						builder.AppendLine().AppendLine().Append(Crypter.LoadResourceString("DefinedFeatures"));
						foreach (KeyValuePair<string, object> pair in featureSet.Features)
						{
							builder.AppendLine();
							builder.AppendFormat("{0}: {1}", pair.Key, FeatureCheckException.SafeToString(pair.Value));
						}
					}
				}
				return builder.ToString();
			}
		}

		/// <summary>
		/// A null value prints as a resource text instead of throwing.
		/// </summary>
		private static string SafeToString(object @object)
		{
			if (@object == null)
			{
				return Crypter.LoadResourceString("FeatureCheckExceptionNull");
			}
			return @object.ToString();
		}
	}
}
