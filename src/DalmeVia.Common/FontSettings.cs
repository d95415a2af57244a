/*
 * A font description (family, weight, style, size) with change notification, defaulting to Tahoma,
 * size 11, normal weight and style. Each setter also raises "Text", because Text is derived from
 * the four values through ToString. Clone creates an unsubscribed copy, while CopyFrom updates
 * this instance in place.
 */
using System;
using System.ComponentModel;

namespace DalmeVia.Common
{
    [Serializable]
    public class FontSettings : INotifyPropertyChanged
    {
        protected string fontFamily;
        protected string fontWeight;
        protected string fontStyle;
        protected double fontSize;

        /// <summary>
        /// NonSerialized keeps listeners out of binary serialization.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string FontFamily
        {
            get
            {
                return fontFamily;
            }
            set
            {
                fontFamily = value;
                SendPropertyChanged("FontFamily");
                SendPropertyChanged("Text");
            }

        }

        public string FontWeight
        {
            get
            {
                return fontWeight;
            }
            set
            {
                fontWeight = value;
                SendPropertyChanged("FontWeight");
                SendPropertyChanged("Text");
            }
        }

        public string FontStyle
        {
            get
            {
                return fontStyle;
            }
            set
            {
                fontStyle = value;
                SendPropertyChanged("FontStyle");
                SendPropertyChanged("Text");
            }
        }


        public double FontSize
        {
            get { return fontSize; }
            set
            {
                fontSize = value;
                SendPropertyChanged("FontSize");
                SendPropertyChanged("Text");
            }
        }

        /// <summary>
        /// The defaults go through the setters, raising eight events on an object that has no
        /// listeners yet.
        /// </summary>
        public FontSettings()
        {
            FontFamily = "Tahoma";
            FontSize = 11;
            FontWeight = "Normal";
            FontStyle = "Normal";
        }

        public FontSettings Clone()
        {
            return new FontSettings()
            {
                FontFamily = this.FontFamily,
                FontSize = this.FontSize,
                FontWeight = this.FontWeight,
                FontStyle = this.FontStyle
            };
        }

        /// <summary>
        /// fontSettings must not be null; each of the four assignments raises two events.
        /// </summary>
        public void CopyFrom(FontSettings fontSettings)
        {
            FontFamily = fontSettings.FontFamily;
            FontSize = fontSettings.FontSize;
            FontWeight = fontSettings.FontWeight;
            FontStyle = fontSettings.FontStyle;
        }

        /// <summary>
        /// Read-only and recomputed on every read, so it never goes stale.
        /// </summary>
        public string Text
        {
            get { return ToString(); }
        }


        /// <summary>
        /// Any weight other than the exact string "Normal" is shown as Bold, and any other style as
        /// Italic. The defaults give "Tahoma, Size:11". Weight "Bold" with size 9.5 gives "Tahoma,
        /// Size:9.5, Bold" under a culture with a dot decimal separator.
        /// </summary>
        public override string ToString()
        {
            // A null FontFamily throws NullReferenceException here.
            string text = FontFamily.ToString();
            // double.ToString uses the current culture, so 9.5 can appear as "9,5".
            text += ", Size:" + FontSize.ToString();
            if (FontWeight != "Normal")
            {
                text += ", Bold";
            }

            if (FontStyle != "Normal")
            {
                text += ", Italic";
            }

            return text;
        }
    }
}
