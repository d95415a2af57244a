/*
 * Pairs a system name with a company code. The public parameterless constructor and settable
 * properties allow XML serialization, and DownloadConfiguration traces each pair as
 * <SystemName/CompanyCode>.
 */
using System;

namespace DrabeTix.Runtime.Link {

    [Serializable]
    public class SystemCompanyCode {

        public SystemCompanyCode() {}

        /// <summary>
        /// Stores both values as given; neither is checked for null or blank.
        /// </summary>
        public SystemCompanyCode(string systemName, string companyCode) {
            this.systemName  = systemName;
            this.companyCode = companyCode;
        }

        private string systemName;
        public string SystemName {
            get { return systemName; }
            set { systemName = value; }
        }

        private string companyCode;
        public string CompanyCode {
            get { return companyCode; }
            set { companyCode = value; }
        }
    }

}
