using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Dalmemex.Client.CSharp
{
    /// <summary>
    /// Class that holds ticket history information
    /// </summary>
    [Serializable]
    public class DalmemexTicketHistory : ICloneable
    {
        /// <summary>
        /// Represents a pattern beginning in the history with some entries
        /// and a count of how often this pattern is repeating.
        /// </summary>
        [Serializable]
        public sealed class DalmemexRepeatPattern : ICloneable
        {
            /// <summary>
            /// Number of repeats
            /// </summary>
            public int RepeatCount { get; private set; }
            /// <summary>
            /// Holds repeating entries.
            /// </summary>
            public List<DalmemexHistoryEntry> RepeatingEntries { get; private set; }

            /// <summary>
            /// Standard constructor
            /// </summary>
            public DalmemexRepeatPattern()
            {
                RepeatingEntries = new List<DalmemexHistoryEntry>();
                RepeatCount = 0;
            }

            /// <summary>
            /// (no javadoc)
            /// </summary>
            /// <param name="entries"></param>
            /// <param name="count"></param>
            public DalmemexRepeatPattern(List<DalmemexHistoryEntry> entries, int count)
            {
                // The list is kept by reference, and null is accepted. Clone and Equals both
                // handle a null list.
                RepeatingEntries = entries;
                RepeatCount = count;
            }

            /// <summary>
            /// (no javadoc)
            /// </summary>
            /// <returns></returns>
            public object Clone()
            {
                List<DalmemexHistoryEntry> entries = null;

                if (RepeatingEntries != null)
                {
                    entries = new List<DalmemexHistoryEntry>();
                    foreach (DalmemexHistoryEntry entry in RepeatingEntries)
                    {
                        // Each entry is cloned so the copy shares no entry objects with this
                        // pattern. Null slots stay null rather than failing.
                        entries.Add(entry == null ? null : (DalmemexHistoryEntry)entry.Clone());
                    }
                }

                return new DalmemexRepeatPattern(entries, RepeatCount);
            }

            /// <summary>
            /// (no javadoc)
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public override bool Equals(object obj)
            {
                // An exact type match is required, and sealing the class keeps this check
                // symmetric.
                if (obj == null || obj.GetType() != typeof(DalmemexRepeatPattern))
                    return false;

                if (obj == this)
                    return true;

                DalmemexRepeatPattern rp = (DalmemexRepeatPattern)obj;

                if (RepeatCount != rp.RepeatCount)
                    return false;

                // A null list and an empty list count as equal patterns, so either form can stand
                // for "no entries".
                if (RepeatingEntries == null || RepeatingEntries.Count() == 0)
                {
                    return (rp.RepeatingEntries == null || rp.RepeatingEntries.Count == 0);
                }

                if (rp.RepeatingEntries == null)
                    return false;

                if (!(RepeatingEntries.Count == rp.RepeatingEntries.Count))
                    return false;

                for (int i = 0; i < RepeatingEntries.Count; i++)
                {
                    // Entries are compared by position, so the same entries in a different order
                    // make the patterns unequal.
                    if (!RepeatingEntries[i].Equals(rp.RepeatingEntries[i]))
                        return false;
                }

                return true;
            }

            /// <summary>
            /// (no javadoc)
            /// </summary>
            /// <returns></returns>
            public override int GetHashCode()
            {
                // Starts from the repeat count so that patterns with different counts tend to
                // spread across hash buckets.
                int hashCode = RepeatCount;

                if (RepeatingEntries != null)
                {
                    foreach (DalmemexHistoryEntry entry in RepeatingEntries)
                    {
                        hashCode = unchecked(hashCode * 31 + (entry == null ? 0 : entry.GetHashCode()));
                    }
                }

                return hashCode;
            }
        }

        /// <summary>
        /// A single use of a ticket by a user on a resource.
        /// </summary>
        [Serializable]
        public sealed class DalmemexHistoryEntry
        {
            /// <summary>
            /// Resource holding that value
            /// </summary>
            public string ResourceId { get; private set; }
            /// <summary>
            /// User's ID
            /// </summary>
            public string UserId { get; private set; }
            /// <summary>
            /// User's name as a logon name in DN format.
            /// Ex: uid=admin,ou=users,dc=example,dc=com
            /// </summary>
            public string UserName { get; private set; }


            /// <summary>
            /// Constructor for an entry
            /// </summary>
            /// <param name="resourceId">resource ID</param>
            /// <param name="uid">User's ID</param>
            /// <param name="username">User's logon name is DN format</param>
            public DalmemexHistoryEntry(string resourceId, string uid, string username)
            {
                // All three values are required, but empty strings pass this check.
                if (resourceId == null || uid == null || username == null)
                {
                    throw new DalmemexException("Invalid parameter",
                        DalmemexAsGlobals.DALMEMEX_INVALID_PARAMETER);
                }

                ResourceId = resourceId;
                UserId = uid;
                UserName = username;
            }

            /// <summary>
            /// (no javadoc)
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public override bool Equals(object obj)
            {
                if (obj == null || obj.GetType() != typeof(DalmemexHistoryEntry))
                    return false;

                if (obj == this)
                    return true;

                DalmemexHistoryEntry he = (DalmemexHistoryEntry)obj;

                // All three fields must match, ignoring letter case. For example, "Admin" and
                // "admin" as UserId compare equal.
                return (String.Compare(ResourceId, he.ResourceId, true) == 0 &&
                        String.Compare(UserId, he.UserId, true) == 0 &&
                        String.Compare(UserName, he.UserName, true) == 0);
            }

            /// <summary>
            /// (no javadoc)
            /// </summary>
            /// <returns></returns>
            public override int GetHashCode()
            {
                // UserId is never null here because the constructor rejects null values.
                int hashCode = StringComparer.CurrentCultureIgnoreCase.GetHashCode(UserId);

                if (ResourceId != null)
                    hashCode ^= StringComparer.CurrentCultureIgnoreCase.GetHashCode(ResourceId);

                if (UserName != null)
                    hashCode ^= StringComparer.CurrentCultureIgnoreCase.GetHashCode(UserName);

                return hashCode;
            }

            /// <summary>
            /// (no javadoc)
            /// </summary>
            /// <returns></returns>
            public object Clone()
            {
                // A memberwise copy is enough because every field is an immutable string.
                return MemberwiseClone();
            }
        }

        private List<DalmemexRepeatPattern> repeatPatterns;

        /// <summary>
        /// List of DalmemexRepeatPattern that describe non trivial patterns
        /// (repeted more than once)
        /// </summary>
        public List<DalmemexRepeatPattern> RepeatPatterns
        {
            get { return repeatPatterns; }
            private set { repeatPatterns = value; }
        }

        /// <summary>
        /// (no javadoc)
        /// </summary>
        public DalmemexTicketHistory()
        {
            // Starts with an empty list so callers can add patterns without a null check.
            RepeatPatterns = new List<DalmemexRepeatPattern>();
        }

        /// <summary>
        /// (no javadoc)
        /// </summary>
        /// <param name="history"></param>
        public DalmemexTicketHistory(List<DalmemexRepeatPattern> history)
        {
            // The given list is stored as is, not copied. Later changes to it by the caller show
            // up in this history, and a null value is kept.
            RepeatPatterns = history;
        }

        /// <summary>
        /// (no javadoc)
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // When the source list is null, the clone also gets a null list instead of an empty
            // one.
            List<DalmemexRepeatPattern> history = null;

            if (RepeatPatterns != null)
            {
                history = new List<DalmemexRepeatPattern>();
                foreach (DalmemexRepeatPattern pattern in RepeatPatterns)
                {
                    // Each pattern is cloned in turn, and that also clones its entries, so the new
                    // history shares no mutable objects with this one.
                    history.Add(pattern == null ? null : (DalmemexRepeatPattern)pattern.Clone());
                }
            }

            return new DalmemexTicketHistory(history);
        }
    }
}
