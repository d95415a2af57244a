/*
 * Four integer margins that can also be read and written as one comma-separated Text string in the
 * order left, top, right, bottom. Clone and CopyFrom both go through Text. Each side's setter
 * raises its own name and "Text", so bindings on either form refresh.
 */
using System;
using System.ComponentModel;

namespace DalmeVia.Common
{
    [Serializable]
    public class FieldMargin : INotifyPropertyChanged
    {
        private int left;
        private int top;
        private int right;
        private int bottom;

        public event PropertyChangedEventHandler PropertyChanged;

        public void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public int Left
        {
            get
            {
                return left;
            }
            set
            {
                left = value;
                SendPropertyChanged("Left");
                SendPropertyChanged("Text");
            }
        }

        public int Top
        {
            get
            {
                return top;
            }
            set
            {
                top = value;
                SendPropertyChanged("Top");
                SendPropertyChanged("Text");
            }
        }

        public int Right
        {
            get
            {
                return right;
            }
            set
            {
                right = value;
                SendPropertyChanged("Right");
                SendPropertyChanged("Text");
            }
        }

        public int Bottom
        {
            get
            {
                return bottom;
            }
            set
            {
                bottom = value;
                SendPropertyChanged("Bottom");
                SendPropertyChanged("Text");
            }
        }

        public string Text
        {
            get
            {
                // Uses the current culture's integer format; the defaults give "3,5,5,5".
                return left.ToString() + "," + top.ToString() + "," + right.ToString() + "," + bottom.ToString();
            }
            set
            {
                // Needs at least four comma-separated parts. Fewer parts throw
                // IndexOutOfRangeException, an empty or non-integer part throws FormatException,
                // and extra parts are ignored. The sides are set in order, so after a failure the
                // earlier sides keep their new values. One successful assignment raises eight
                // events.
                string[] sizes = value.Split(',');
                Left = Convert.ToInt32(sizes[0]);
                Top = Convert.ToInt32(sizes[1]);
                Right = Convert.ToInt32(sizes[2]);
                Bottom = Convert.ToInt32(sizes[3]);
            }
        }

        /// <summary>
        /// The defaults go through the setters, so their events fire before any subscriber can
        /// attach.
        /// </summary>
        public FieldMargin()
        {
            Left = 3;
            Top = 5;
            Right = 5;
            Bottom = 5;
        }

        /// <summary>
        /// The copy round-trips through Text, so it gets the same four values and no subscribers.
        /// </summary>
        public FieldMargin Clone()
        {
            return new FieldMargin()
            {
                Text = this.Text
            };
        }

        public void CopyFrom(FieldMargin margin)
        {
            Text = margin.Text;
        }
    }
}
