/*
 * Pluggable candidate source: set up from the sitemap, it supplies a selection control and a
 * candidate list, and removes a candidate's document.
 */
using System.Collections.Generic;
using DrabeTix.ArtClient;
using DrabeTix.Runtime.Sitemap;
using System.Windows.Forms;

namespace DrabeTix.Art.Design
{
    public interface ICandidatesExtension
    {
        void Init(ISitemap sitemap);
        UserControl GetSelectionControl();
        List<Candidate> GetCandidates();
        void RemoveDocument(Candidate candidate);
    }
}
