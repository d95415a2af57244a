/*
 * Base for per-control layout: a tab order, a grid position in LayoutRaster, a Visible flag and
 * property change notification. Derived types such as FieldLayoutSettings supply Clone and
 * CopyFrom.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
    [Serializable]
    public class ControlLayoutSettings : LayoutSettingsConstants, INotifyPropertyChanged
    {
        protected LayoutRaster layoutRaster;


        /// <summary>
        /// NonSerialized keeps subscribers out of the serialized object graph.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public so that derived setters and outside code can raise the event; without subscribers
        /// it does nothing.
        /// </summary>
        public void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public int TabOrder { get; set; }
        public LayoutRaster LayoutRaster
        {
            get
            {
                return layoutRaster;
            }
            set
            {
                layoutRaster = value;
            }
        }

        /// <summary>
        /// Not written to XML, so a deserialized instance starts with Visible true.
        /// </summary>
        [XmlIgnore]
        public bool Visible { get; set; } = true;

        public ControlLayoutSettings()
        {
            // Default raster: row and column -1, span 1 by 1.
            layoutRaster = new LayoutRaster();
        }
        /// <summary>
        /// The base returns null, and its CopyFrom copies nothing; overriding types do the copying.
        /// </summary>
        public virtual ControlLayoutSettings Clone()
        {
            return null;
        }

        public virtual void CopyFrom(ControlLayoutSettings s)
        {
        }
    }
}
