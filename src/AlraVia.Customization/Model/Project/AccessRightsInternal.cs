/*
 * Represents project administration rights as a 64-bit flag set and maps them to and from the data
 * dictionary's AccessRights enum. Instances never change after construction: ExtendedBy builds a
 * new instance, Includes and Overlaps test bits, and Equals and GetHashCode compare by bits, so
 * the shared static values are matched by value. The two static converters reduce everything to
 * NONE, READ or FULL.
 */
namespace AlraVia.Customization.Model.Project
{
    using AlraVia.Customization.Model.DataDict;
    using System;
    
    public class AccessRightsInternal
    {
        /// <summary>
        /// Shared predefined rights. The single-bit values 1, 2 and 4 can be OR-combined with
        /// ExtendedBy, and other code matches them through Equals rather than by reference.
        /// </summary>
        public static AccessRightsInternal NONE = new AccessRightsInternal(0);
        public static AccessRightsInternal PROJECT_ADMIN_READ = new AccessRightsInternal(1);
        public static AccessRightsInternal PROJECT_ADMIN_MODIFY_GUI_PROFILES = new AccessRightsInternal(
                2);
        public static AccessRightsInternal PROJECT_ADMIN_MANAGE_USER_GROUPS = new AccessRightsInternal(
                4);
        /// <summary>
        /// -1 has every bit set, so a value includes FULL only when its own bits are also -1.
        /// Combining READ, MODIFY_GUI_PROFILES and MANAGE_USER_GROUPS gives 7, which does not
        /// include FULL.
        /// </summary>
        public static AccessRightsInternal PROJECT_ADMIN_FULL = new AccessRightsInternal(-1);
        /// <summary>
        /// Masks in the AccessRights bit space, used only by the two converters. 341 and 682 share
        /// no bits and OR to 1023.
        /// </summary>
        private const long ReadAccessRights = 341L;
        private const long FullAccessRights = 1023L;
        private const long ModifyingAccessRights = 682L;
        private const long AnyAccessRights = 32767L;
        private long bits;
        
        internal AccessRightsInternal(long accessRights)
        {
            this.bits = accessRights;
        }
        
        /// <summary>
        /// OR-combines two access rights. Neither operand object is
        /// changed; the result represents this instance extended by rights.
        /// </summary>
        public virtual AccessRightsInternal ExtendedBy(AccessRightsInternal rights)
        {
            return new AccessRightsInternal((this.bits | rights.bits));
        }
        
        public override bool Equals(object obj)
        {
            if (obj is AccessRightsInternal)
            {
                return (this.bits == ((AccessRightsInternal)(obj)).bits);
            }
            return false;
        }
        
        public override int GetHashCode()
        {
            return this.bits.GetHashCode();
        }
        
        /// <summary>
        /// Determines if right "rights" is a subset of this access rights
        /// instance.
        /// </summary>
        public virtual bool Includes(AccessRightsInternal rights)
        {
            // NONE (0) is included in every value, and every value includes itself; 7 includes 2,
            // but 2 does not include 7.
            return ((this.bits & rights.bits) == rights.bits);
        }
        
        /// <summary>
        /// Determines if "this" and right "rights" have at least one right
        /// in common.
        /// </summary>
        public virtual bool Overlaps(AccessRightsInternal rights)
        {
            // Unlike Includes, this is false whenever either side is NONE.
            return ((this.bits & rights.bits) != 0);
        }
        
        public override string ToString()
        {
            string bar = "|";
            // optBar stays empty until the first name is appended, so separators appear only
            // between names; 5 prints as READ|MANAGE_USER_GROUPS.
            string optBar = "";
            string accessRightsString = "";
            // -1 prints as FULL alone rather than as a list of single rights. Bits other than 1, 2
            // and 4 get no name, so a value of 8 prints NONE.
            if (Includes(PROJECT_ADMIN_FULL))
            {
                accessRightsString = (accessRightsString + (optBar + "FULL"));
                optBar = bar;
            }
            else
            {
                if (Includes(PROJECT_ADMIN_READ))
                {
                    accessRightsString = (accessRightsString + (optBar + "READ"));
                    optBar = bar;
                }
                if (Includes(PROJECT_ADMIN_MODIFY_GUI_PROFILES))
                {
                    accessRightsString = (accessRightsString + (optBar + "MODIFY_GUI_PROFILES"));
                    optBar = bar;
                }
                if (Includes(PROJECT_ADMIN_MANAGE_USER_GROUPS))
                {
                    accessRightsString = (accessRightsString + (optBar + "MANAGE_USER_GROUPS"));
                    optBar = bar;
                }
            }
            if ((accessRightsString.Length == 0))
            {
                accessRightsString = "NONE";
            }
            return accessRightsString;
        }
        
        /// <summary>
        /// Returns the raw access right bits.
        /// </summary>
        public virtual long ToInt64()
        {
            return this.bits;
        }
        // Convert from CUSTOMIZATION rights to CAFE database updation/deletion/inset rights
        public static AccessRights CustomizationRightsToAccessRight(AccessRightsInternal accessRightsInternal)
        {
            AccessRights accessRight = 0;
            // Only an exact NONE and an exact READ get a narrow mapping. Any other value becomes
            // FullAccessRights, including MODIFY_GUI_PROFILES alone (2) or READ combined with
            // another right (3).
            if (accessRightsInternal.Equals(NONE))
            {
                accessRight = 0;
            }
            else if (accessRightsInternal.Equals(PROJECT_ADMIN_READ))
            {
                accessRight = (AccessRights)ReadAccessRights;
            }
            else
            {
                accessRight = (AccessRights)FullAccessRights;
            }
            return accessRight;
        }
        
        // Convert from CAFE database updation/deletion/inset rights to CUSTOMIZATION rights
        public static AccessRightsInternal AccessRightToCustomizationRights(AccessRights accRight)
        {
            AccessRightsInternal accessRightsInternal = AccessRightsInternal.NONE;
            // Modifying bits win over read bits. 1023 & 682 is nonzero, so it maps to FULL; 341 &
            // 682 is 0 and 341 & 32767 is nonzero, so it maps to READ. NONE, READ and FULL
            // therefore round-trip through CustomizationRightsToAccessRight.
            if (((long)accRight & ModifyingAccessRights) != 0)
            {
                accessRightsInternal = AccessRightsInternal.PROJECT_ADMIN_FULL;
            }
            else if (((long)accRight & AnyAccessRights) != 0)
            {
                accessRightsInternal = AccessRightsInternal.PROJECT_ADMIN_READ;
            }
            else
            {
                return AccessRightsInternal.NONE;
            }
            return accessRightsInternal;
        }
    }
}
