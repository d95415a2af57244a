/*
 * Orders project models by name, ignoring case, so project lists sort alphabetically.
 */
using System.Collections.Generic;

namespace Lorvidex.Data
{
    public class PMComparer : IComparer<ProjectModel>
    {
        public int Compare(ProjectModel pm1, ProjectModel pm2 )
        {
            return string.Compare(pm1.Name, pm2.Name, true);
            
        }
    }
}
