using System;
using System.Collections.Generic;

using DrabeTix.Link.EC;

namespace Scan.Configuration
{
    /// <summary>
    /// Orders server configurations by name for the configuration lists (not in the first commit;
    /// written from the dialogs that sort with it).
    /// </summary>
    public class ProfileNameSort : IComparer<IProfileInfo>
    {
        public int Compare(IProfileInfo x, IProfileInfo y)
        {
            return string.Compare(x.ProfileName, y.ProfileName, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
