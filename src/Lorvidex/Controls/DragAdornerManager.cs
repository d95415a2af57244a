/*
 * Shows a translucent image of a dragged element in the adorner layer of another element and moves
 * it with the mouse. The constructor records where the mouse grabbed the item, paints the item
 * into a VisualBrush adorner, adds it to the layer and positions it. UpdateDragAdornerLocation is
 * called as the mouse moves, and FinishDragOperation removes the adorner, after which updates do
 * nothing.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using Lorvidex.Controls.Utilities;

namespace Lorvidex.Controls
{
    internal class DragAdornerManager
    {
        private readonly UIElement itemBeingDragged;
        private readonly bool keepLeft;
        private readonly UIElement adornedElement;
        private readonly AdornerLayer adornerLayer;
        private Point ptMouseDown;
        private DragAdorner dragAdorner;
        /// <summary>
        /// The grab point inside the dragged item, so the image keeps the same spot under the
        /// pointer.
        /// </summary>
        private Point offsetDragElement;

        public DragAdornerManager(System.Windows.UIElement adornedElement, System.Windows.UIElement itemBeingDragged, bool keepLeft, double opacity)
        {
            this.adornedElement = adornedElement;
            this.itemBeingDragged = itemBeingDragged;
            this.keepLeft = keepLeft;
            offsetDragElement = MouseUtilities.GetMousePosition(itemBeingDragged);
            VisualBrush brush = new VisualBrush(this.itemBeingDragged);

            Size size = itemBeingDragged.RenderSize;
            
            // The adorner takes the item's current render size, so it matches what is on screen
            // when the drag starts.
            dragAdorner = new DragAdorner(adornedElement, size, brush) { Opacity = opacity };

            adornerLayer = AdornerLayer.GetAdornerLayer(this.adornedElement);
            if (adornerLayer != null)
            {
                adornerLayer.Add(dragAdorner);
            }

            ptMouseDown = MouseUtilities.GetMousePosition(this.adornedElement);

            UpdateDragAdornerLocation();
        }


        public void UpdateDragAdornerLocation()
        {
            if (dragAdorner != null)
            {
                Point ptCurrentMousePosition = MouseUtilities.GetMousePosition(adornedElement);
                Point rel = itemBeingDragged.TranslatePoint(new Point(0, 0), adornedElement);
                // With the mouse at (200, 150) and a grab offset of (20, 10), the image is placed
                // at left 180, top 140.
                double top = ptCurrentMousePosition.Y - offsetDragElement.Y;
                double left = ptCurrentMousePosition.X - offsetDragElement.X;

                // keepLeft pins the image to the item's own left edge, so it moves only
                // vertically.
                if (keepLeft)
                {
                    left = rel.X;
                }

                dragAdorner.SetOffsets(left, top);
            }
        }

        public void FinishDragOperation()
        {
            // With no adorner layer the adorner was never added, so nothing is removed and it is
            // not cleared.
            if (adornerLayer != null)
            {
                adornerLayer.Remove(dragAdorner);
                dragAdorner = null;
            }
        }
    }
}
