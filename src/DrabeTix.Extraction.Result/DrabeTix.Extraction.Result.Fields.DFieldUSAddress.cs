/*
 * Represents a US address field. Its Init runs the base Init and then fills DBAlternatives from
 * CreateFieldsForDBAlternatives. Its properties map one to one onto lowercase subnodes through
 * GetSubnode and SetSubnode. Recipient and the name parts sit beside the delivery line with its
 * number, name and secondary unit, and beside the last line with post office, state and ZIP code.
 * Each is its own subnode, and setting a line does not update its parts or the reverse. DBIndex
 * and NofIndexes have no setters.
 */
using Microsoft.VisualBasic;
using System;
using System.Runtime.CompilerServices;
using System.Xml;

namespace DrabeTix.Extraction.Result
{
    public class DFieldUSAddress : DField
    {
        /// <summary>
        /// Hides DField.Init with new, so the alternatives are loaded only when Init is called
        /// through a DFieldUSAddress reference.
        /// </summary>
        internal new void Init(XmlNode node, XmlNode ExtNode)
        {
            base.Init(node, ExtNode);
            DBAlternatives = CreateFieldsForDBAlternatives(node);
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

        public string Recipient
        {
            get
            {
                return GetSubnode("recipient");
            }

            set
            {
                SetSubnode("recipient", value);
            }
        }

        public string DeliveryLine
        {
            get
            {
                return GetSubnode("deliveryline");
            }

            set
            {
                SetSubnode("deliveryline", value);
            }
        }

        /// <summary>
        /// The property is DeliveryNo but the subnode is deliverynumber, so SubValue and
        /// HasSubValue need the longer name.
        /// </summary>
        public string DeliveryNo
        {
            get
            {
                return GetSubnode("deliverynumber");
            }

            set
            {
                SetSubnode("deliverynumber", value);
            }
        }

        public string DeliveryName
        {
            get
            {
                return GetSubnode("deliveryname");
            }

            set
            {
                SetSubnode("deliveryname", value);
            }
        }

        public string SecondaryDeliveryUnit
        {
            get
            {
                return GetSubnode("secondarydeliveryunit");
            }

            set
            {
                SetSubnode("secondarydeliveryunit", value);
            }
        }

        public string LastLine
        {
            get
            {
                return GetSubnode("lastline");
            }

            set
            {
                SetSubnode("lastline", value);
            }
        }

        public string PostOffice
        {
            get
            {
                return GetSubnode("postoffice");
            }

            set
            {
                SetSubnode("postoffice", value);
            }
        }

        public string UsState
        {
            get
            {
                return GetSubnode("usstate");
            }

            set
            {
                SetSubnode("usstate", value);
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

        /// <summary>
        /// Has no setter, like NofIndexes.
        /// </summary>
        public string DBIndex
        {
            get
            {
                return GetSubnode("dbindex");
            }
        }

        /// <summary>
        /// nofindices is converted with Convert.ToInt32: a null string gives 0 and non-numeric text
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
