using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace DrabeTix.Localization
{
    /// <summary>
    /// The client's user-interface culture (written from its callers: the bootstrapper, the
    /// infrastructure module and the settings dialog). A culture chosen in the settings takes
    /// effect at the next start: CurrentCultureTmp holds the culture to switch to, and
    /// SwitchToCurrentCulture makes it the current culture of the thread.
    /// </summary>
    public class CultureManager
    {
        private static readonly CultureManager instance = new CultureManager();

        private CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;

        public static CultureManager Instance
        {
            get { return instance; }
        }

        /// <summary>The cultures the settings dialog offers: English and German, the languages of the client.</summary>
        public IList<CultureInfo> AvailableCultures { get; } = new List<CultureInfo> { new CultureInfo("en-US"), new CultureInfo("de-DE") };

        /// <summary>The culture the next SwitchToCurrentCulture applies.</summary>
        public CultureInfo CurrentCultureTmp { get; set; } = Thread.CurrentThread.CurrentUICulture;

        public CultureInfo CurrentCulture
        {
            get { return this.currentCulture; }
            set
            {
                this.currentCulture = value;
                this.CurrentCultureTmp = value;
            }
        }

        public void SwitchToCurrentCulture()
        {
            this.currentCulture = this.CurrentCultureTmp;
            Thread.CurrentThread.CurrentCulture = this.currentCulture;
            Thread.CurrentThread.CurrentUICulture = this.currentCulture;
            CultureInfo.DefaultThreadCurrentCulture = this.currentCulture;
            CultureInfo.DefaultThreadCurrentUICulture = this.currentCulture;
        }
    }
}
