/*
 * Holds a reporting server host name, raises PropertyChanged whenever it changes, and builds a
 * net.tcp address from it for the StatService on port 23050.
 */
using System;
using DrabeTix.Data.Xml;
using System.ComponentModel;

namespace DrabeTix.Modules
{
    public class ReportingTransformerSettings : INotifyPropertyChanged
    {
        public string Server
        {
            get { return server; }
            set
            {
                // Only a differing value is stored and announced, so assigning the same name
                // raises no event.
                if (value != server)
                {
                    server = value;
                    NotifyPropertyChanged("Server");
                }
            }
        }



        public string GetConnectionString()
        {
            return String.Format("net.tcp://{0}:23050/StatService", server);
        }

        /// <summary>
        /// Defaults to localhost until Server is set.
        /// </summary>
        private string server = "localhost";



        // Declare the PropertyChanged event.
        public event PropertyChangedEventHandler PropertyChanged;

        // NotifyPropertyChanged will raise the PropertyChanged event, passing the 
        // source property that is being updated.
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
