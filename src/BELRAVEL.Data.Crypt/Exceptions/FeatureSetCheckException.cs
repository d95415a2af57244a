/*
 * Builds details for a feature-set mismatch, with one line for the set named by the activation key
 * and one for the currently active set. A name that is null or empty is left out, so with both
 * missing the details are an empty string.
 */
namespace BELRAVEL.Exceptions
{
    using System;
    using System.Text;
    using BELRAVEL.Data.Crypt;


    public partial class FeatureSetCheckException : Exception, IHasDetails
	{
		private string m_FeatureSetFromActivationKey;
        private string m_ActiveFeatureSetName;

        public virtual string Details
		{
			get
			{
				StringBuilder builder = new StringBuilder();
				if (!string.IsNullOrEmpty(this.m_FeatureSetFromActivationKey))
				{
					builder.AppendLine(string.Format("{0}: {1}", Crypter.LoadResourceString("FeatureCheckSetExceptionActivationKey"), this.m_FeatureSetFromActivationKey));
				}
				if (!string.IsNullOrEmpty(this.m_ActiveFeatureSetName))
				{
					builder.AppendLine(string.Format("{0}: {1}", Crypter.LoadResourceString("FeatureCheckSetExceptionActiveFeatureSetName"), this.m_ActiveFeatureSetName));
				}
				return builder.ToString();
			}
		}
	}
}
