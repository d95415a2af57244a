/*
 * Holds one bindable setting, a SecurityProtocolType flags value, and raises PropertyChanged
 * whenever the setter stores a different value, so listeners see each real change once.
 */
using System;
using System.ComponentModel;
using System.Net;

namespace InvoiceCENTER.Modules.Transformers
{
    public class IcExportSAPSettings : INotifyPropertyChanged
    { 
        /// <summary>
        /// Interface INotifyPropertyChanged
        /// https://docs.microsoft.com/de-de/dotnet/desktop/wpf/data/how-to-implement-property-change-notification?view=netframeworkdesktop-4.8
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        void NotifyPropertyChanged(String info)
        {
            // Without subscribers the event is null, so invoking it unguarded would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(info));
            }
        }
        /// <summary>
        /// The default combines three flags with bitwise OR, so TLS 1.0, 1.1 and 1.2 are all
        /// allowed until changed.
        /// </summary>
        private SecurityProtocolType securityProtocolTypeValue = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        public SecurityProtocolType SecurityProtocolTypeValue
        {
            get
            {
                return securityProtocolTypeValue;
            }
            set
            {
                // Equal assignments are ignored, so setting the same flags again raises no event.
                if (value != securityProtocolTypeValue)
                {
                    securityProtocolTypeValue = value;
                    NotifyPropertyChanged("SecurityProtocolTypeValue");
                }
            }
        }
    }
}
