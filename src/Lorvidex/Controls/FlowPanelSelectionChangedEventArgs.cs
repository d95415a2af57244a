/*
 * Carries the child a FlowPanel is leaving and the child it moves to, set when the transition
 * starts.
 */
using System;
using System.Windows;

namespace Lorvidex.Controls
{
    public class FlowPanelSelectionChangedEventArgs : EventArgs
    {
        public UIElement OldValue { get; internal set; }
        public UIElement NewValue { get; internal set; }

        public FlowPanelSelectionChangedEventArgs(UIElement oldValue, UIElement newValue) 
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
