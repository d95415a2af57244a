/*
 * Event data that carries a list of activities together with an error flag and message.
 */
using System.Collections.Generic;
using DrabeTix.Runtime.Link;

namespace Lorvidex.Data
{
    public class ActivitiesEventArgs : System.EventArgs
    {
        public List<IActivity> Activities { get; set; }
        public bool Error { get; set; }
        public string Message { get; set; }
    }
}
