/*
 * Wraps the Guid that identifies a layout. ToString gives the hyphenated "D" form, which is the
 * form stored in the database, and FormatShort gives the 32-digit "N" form. Equals compares the
 * Guid values.
 */
using System;

namespace CaptureEngines.IEE.DirectStorage
{
    public class LayoutId : IEquatable<LayoutId>
    {
        Guid Id { get; set; }
        LayoutId()
        {

        }
        /// <summary>
        /// The Guid constructor accepts both the "D" and "N" forms, so either output can be parsed
        /// back. A malformed string throws FormatException.
        /// </summary>
        public LayoutId(string id)
        {
            this.Id = new Guid(id);
        }
        public static LayoutId Create()
        {
            LayoutId result = new LayoutId
            {
                Id = Guid.NewGuid()
            };
            return result;

        }

        public override string ToString()
        {
            return Id.ToString("D");
        }
        public string FormatShort()
        {
            return Id.ToString("N");
        }
        public bool Equals(LayoutId other)
        {
            return Id == other.Id;
        }
    }
}
