/*
 * Adds named properties for the parts of a postal address to DField. Each property maps one to one
 * onto a subnode of the same lowercase name through GetSubnode and SetSubnode, so a property and
 * SubValue with that name see the same data. NameLine, StreetLine and CityLine sit beside their
 * split parts FirstName, LastName, StreetName, StreetNumber, ZipCode and City as separate
 * subnodes. Nothing links a line to its parts, so setting one does not update the other. DBIndex
 * and NofIndexes have no setters.
 */
using System;
using Microsoft.VisualBasic;

namespace DrabeTix.Extraction.Result
{
    public class DFieldAddress : DField
    {
        public string NameLine
        {
            get
            {
                return GetSubnode("nameline");
            }

            set
            {
                SetSubnode("nameline", value);
            }
        }

        public string FirstName
        {
            get
            {
                return GetSubnode("firstname");
            }

            set
            {
                SetSubnode("firstname", value);
            }
        }

        public string LastName
        {
            get
            {
                return GetSubnode("lastname");
            }

            set
            {
                SetSubnode("lastname", value);
            }
        }

        public string StreetLine
        {
            get
            {
                return GetSubnode("streetline");
            }

            set
            {
                SetSubnode("streetline", value);
            }
        }

        public string StreetName
        {
            get
            {
                return GetSubnode("streetname");
            }

            set
            {
                SetSubnode("streetname", value);
            }
        }

        public string StreetNumber
        {
            get
            {
                return GetSubnode("streetnumber");
            }

            set
            {
                SetSubnode("streetnumber", value);
            }
        }

        public string CityLine
        {
            get
            {
                return GetSubnode("cityline");
            }

            set
            {
                SetSubnode("cityline", value);
            }
        }

        public string ZipCode
        {
            get
            {
                return GetSubnode("zipcode");
            }

            set
            {
                SetSubnode("zipcode", value);
            }
        }

        public string City
        {
            get
            {
                return GetSubnode("city");
            }

            set
            {
                SetSubnode("city", value);
            }
        }

        public string DBIndex
        {
            get
            {
                return GetSubnode("dbindex");
            }
        }

        /// <summary>
        /// The subnode is named nofindices; Convert.ToInt32 gives 0 for a null string and throws on
        /// text that is not a number.
        /// </summary>
        public int NofIndexes
        {
            get
            {
                return Convert.ToInt32(GetSubnode("nofindices"));
            }
        }
    }
}
