/*
 * Provides two Infragistics filters that change how a tree view is laid out and painted.
 * CacheViewerCreationFilter hooks element creation: it drops the vertical scrollbar and the
 * scrollbar intersection, and it widens the horizontal scrollbar and the node client area to the
 * parent's inner width. CacheViewerNodeTextDrawFilter takes over foreground painting of node text.
 * It treats the text as '|'-separated fields and draws field 0 in a colour picked from field 1,
 * followed by field 3 in black; field 2 is never drawn. Node text with fewer than four fields
 * falls back to normal drawing.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DrabeTix.Runtime.Design
{
    #region CacheViewerCreationFilter

    /// <summary>
    /// A custome IUIElementCreationFilter that does not allow the vertical scrollbar in CacheViewer.
    /// The UltraTextEditor elements can't be used for auto resizing so hard coded resizing is required.
    /// </summary>
    internal class CacheViewerCreationFilter : IUIElementCreationFilter
    {
        #region Members
        private UltraTree ultraTree;
        #endregion

        #region Constructor
        public CacheViewerCreationFilter(UltraTree ultraTree)
        {
            this.ultraTree = ultraTree;
        }
        #endregion

        #region Implementation of IUIElementCreationFilter

        /// <summary>
        /// Called for each element before its children are built. Removing the element from its
        /// parent's ChildElements takes it out of the tree's layout.
        /// </summary>
        public bool BeforeCreateChildElements(UIElement parent)
        {
            if (parent is VerticalScrollbarUIElement)
            {
                // If this is the vertical scrollbar remove it
                parent.Parent.ChildElements.Remove(parent);
            }
            else if (parent is ScrollbarIntersectionUIElement)
            {
                // If this is the scrollbar intersection remove it
                parent.Parent.ChildElements.Remove(parent);
            }
            else if (parent is HorizontalScrollbarUIElement)
            {
                // If this is the horizontal scrollbar stretch it over the full width.
                parent.Rect = new Rectangle(parent.Rect.X, parent.Rect.Y, parent.Parent.RectInsideBorders.Width, parent.Rect.Height);
            }
            else if (parent is NodeClientAreaUIElement)
            {
                // Resize the ClientArea rectangle so that the editor control stars
                // at the left of the tree.
                parent.Rect = new Rectangle(parent.Rect.X, parent.Rect.Y, parent.Parent.RectInsideBorders.Width, parent.Rect.Height);
            }

            // Returning false lets the default child creation continue for every element,
            // including the ones resized above.
            return false;
        }

        public void AfterCreateChildElements(UIElement parent)
        {
        }
        #endregion
    }


    #endregion

    #region CacheViewerNodeTextDrawFilter

    internal class CacheViewerNodeTextDrawFilter : IUIElementDrawFilter
    {
        #region Members
        private string name;
        private string state;
        /// <summary>
        /// Holds field 3 of the node drawn most recently; name and state are overwritten the same
        /// way on each draw.
        /// </summary>
        public string value;
        #endregion

        #region Constructor
        public CacheViewerNodeTextDrawFilter()
        {

        }
        #endregion

        #region Methods
        /// <summary>
        /// Measures the full character range of text inside a 1000 by 1000 layout box and returns
        /// the right edge of its bounds plus one pixel of gap. For example, bounds ending at x = 40
        /// give 41. Blank or whitespace-only text returns 0 without measuring.
        /// </summary>
        internal float MeasureDisplayStringWidth(Graphics graphics, string text, Font font)
        {
            //we should not do the measurement with empty strings
            if (text.Trim() == string.Empty)
                return 0;

            var format = new StringFormat();
            var rect = new RectangleF(0, 0, 1000, 1000);
            var ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
            var regions = new Region[1];

            format.SetMeasurableCharacterRanges(ranges);

            regions = graphics.MeasureCharacterRanges(text, font, rect, format);
            rect = regions[0].GetBounds(graphics);

            return rect.Right + 1.0f;
        }
        #endregion

        #region Implementation of IUIElementDrawFilter

        /// <summary>
        /// Only node text is filtered, and only before its default foreground drawing.
        /// </summary>
        DrawPhase IUIElementDrawFilter.GetPhasesToFilter(ref UIElementDrawParams drawParams)
        {
            // Restricting the filter to NodeTextUIElement in this one phase means DrawElement is
            // never called for any other element.
            if (drawParams.Element is NodeTextUIElement)
                return DrawPhase.BeforeDrawForeground;
            else
                return DrawPhase.None;
        }

        /// <summary>
        /// Returning true tells Infragistics that the element has been drawn, so the default text
        /// rendering is skipped. Returning false lets it draw normally.
        /// </summary>
        bool IUIElementDrawFilter.DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
        {
            var node = drawParams.Element.GetContext(typeof(UltraTreeNode), true) as UltraTreeNode;

            if (node != null)
            {
                var text = node.Text;

                var parts = text.Split('|');
                // For example, "Port|error|x|8080" gives name "Port", state "error" and value
                // "8080". Text such as "Port|ok" has only two fields and is left to the default
                // renderer.
                if (parts.Length < 4)
                    return false;
                var rect = (RectangleF)(drawParams.Element.RectInsideBorders);
                var lbl_rect = rect;
                name = parts[0];
                state = parts[1];
                value = parts[3];

                var txt_name = name;

                var offset = 0.0f;
                var width = MeasureDisplayStringWidth(drawParams.Graphics, txt_name, drawParams.Font);
                offset += width;

                Color color;
                // The comparison ignores case, so "OK" and "Error" also match. Any other state,
                // including an empty one, is drawn in black.
                switch (state.ToLower())
                {
                    case "ok":
                        color = Color.Green;
                        break;
                    case "error":
                        color = Color.Red;
                        break;
                    case "reject":
                        color = Color.Violet;
                        break;
                    default:
                        color = Color.Black;
                        break;
                }

                using (var s = new SolidBrush(color))
                {
                    drawParams.Graphics.DrawString(txt_name, drawParams.Font, s, lbl_rect);
                }

                // The value label starts where the measured name ends, so the two strings sit side
                // by side on one line.
                lbl_rect = new RectangleF(rect.Left + offset, rect.Y, rect.Width, rect.Height - 1.0f);

                txt_name = value;

                // A non-blank value is shown as = "8080". A blank value is drawn as it is, which
                // paints nothing visible.
                if (value.Trim() != string.Empty)
                {
                    txt_name = "= \"" + txt_name + "\"";
                }

                width = MeasureDisplayStringWidth(drawParams.Graphics, txt_name, drawParams.Font);
                offset += width;

                color = Color.Black;
                using (var s = new SolidBrush(color))
                {
                    drawParams.Graphics.DrawString(txt_name, drawParams.Font, s, lbl_rect);
                }

                lbl_rect = new RectangleF(rect.Left + offset, rect.Y, rect.Width, rect.Height);
            }

            return true;
        }

        #endregion

    }

    #endregion
}
