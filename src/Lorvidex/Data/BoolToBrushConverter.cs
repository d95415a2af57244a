#region Using directives

using System;
using System.Windows.Media;
using System.Windows.Data;

#endregion

namespace Lorvidex.Data
{
    /// <summary>
    /// Applied to a TextBox.Background or any related Brush property, the <see cref="Brush"/> of the TextBox.Background as Brush will change when".
    /// <para>Boolean value = true -> SoftRed</para>
    /// <para>Boolean value = false -> SoftGreen</para> 
    /// </summary>
    public class BoolToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Both brushes are created once per converter instance and returned by reference, so every
        /// bound control shares the same two brush objects.
        /// </summary>
        private readonly SolidColorBrush bgEr = new SolidColorBrush(Color.FromArgb(255, 255, 184, 184));   //SoftRed
        private readonly SolidColorBrush bgOk = new SolidColorBrush(Color.FromArgb(255, 224, 255, 224));
        //SoftGreen

        #region IValueConverter Members

        /// <summary>
        /// Converts a <see cref="Boolean"/> to a <see cref="Brush"/> the as TextBox.Background
        /// </summary>
        /// <param name="value">May always be a <see cref="Boolean"/> value</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>May always be a <see cref="Brush"/></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null or non-Boolean value throws here, because the cast is unboxed with no type
            // check.
            if ((bool) value)
                return bgEr;
            else
                return bgOk;
        }

        /// <summary>
        /// Not supported.
        /// Returns constantly "true".
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Constantly "true"</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any brush written back from the target becomes true, so a two-way binding can only
            // ever push true to the source.
            return true;
        }

        #endregion
    }
}
