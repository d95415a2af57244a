/*
 * Serializable page-separation settings for a document type; NumberOfPages never drops below 1.
 */
using System;

namespace DalmeVia.Common
{
    [Serializable()]
    public class SeparationProperties
    {
        public int NumberOfPages
        {
            get { return numberOfPages; }
            // Zero or negative counts become 1, e.g. 0 or -3 store 1.
            set { numberOfPages = (value <= 0)? 1 : value; }
        }

        public bool Automatic { get; set; }

        public bool Manuell { get; set; } = true;

        public SeparationModes SeparationMode { get; set; } = SeparationModes.NumberOfPages;

        private bool removePatchCodeSheets = false;
        public bool RemovePatchCodeSheets
        {
            get { return removePatchCodeSheets; }
            set { removePatchCodeSheets = value; }
        }

        private int numberOfPages = 1;
    }
}
