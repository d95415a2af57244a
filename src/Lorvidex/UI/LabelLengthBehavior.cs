/*
 * On load, stores the label's rendered width on its BusinessField when the field is visible, and
 * for the last labelled field asks the document to set the minimum label lengths.
 */
using System.Windows;
using Lorvidex.Data;
using Lorvidex.UI.Interactivity;

namespace Lorvidex.UI
{
    public class LabelLengthBehavior : Behavior<FrameworkElement>
    {
        protected override void OnLoaded()
        {
            FrameworkElement lbl = AssociatedObject;
            BusinessField bf = AssociatedObject.DataContext as BusinessField;

            if (bf.IsVisible)
                bf.ActualLabelWidth = lbl.ActualWidth;

            if (bf.IsLastLabelled && bf.Document != null)
                bf.Document.SetMinLabelLengths();
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();
        }
    }
}
