/*
 * Maps an in-house address field onto the firstname, lastname and department subnodes, plus
 * DBIndex and NofIndexes, which have no setters. Unlike DFieldUSAddress, it defines no Init, so
 * DBAlternatives is not filled here.
 */
using Microsoft.VisualBasic;
using System;
using System.Runtime.CompilerServices;

namespace DrabeTix.Extraction.Result
{
    public class DFieldInhouseAdr : DField
    {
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

        public string Department
        {
            get
            {
                return GetSubnode("department");
            }

            set
            {
                SetSubnode("department", value);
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
        /// Converted from the nofindices subnode: a null string gives 0 and non-numeric text
        /// throws.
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
