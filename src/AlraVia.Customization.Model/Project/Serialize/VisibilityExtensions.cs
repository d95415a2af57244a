/*
 * Maps Visibility to and from a raw stored value: Boolean true or false stands for Visible or
 * Hidden, and null stands for Auto.
 */
using System;

namespace AlraVia.Customization.Model.Project.Serialize
{
    public static class VisibilityExtensions
    {
        /// <summary>
        /// Any input that is not a Boolean, null included, maps to Auto.
        /// </summary>
        public static Visibility FromRawValue(object rawValue)
        {
            Visibility visibility = Visibility.Auto;

            if (rawValue is Boolean)
            {
                visibility = (Boolean)rawValue ? Visibility.Visible : Visibility.Hidden;
            }

            return visibility;
        }

        public static object ToRawValue(this Visibility visibility)
        {
            object rawValue = null;

            switch (visibility)
            {
                case Visibility.Visible:
                    rawValue = true;
                    break;
                case Visibility.Hidden:
                    rawValue = false;
                    break;
                // Auto and any other value give null, so Visible, Hidden and Auto each survive a
                // round trip through ToRawValue and FromRawValue.
                default:
                    break;
            }

            return rawValue;
        }
    }
}
