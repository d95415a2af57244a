/*
 * Holds two folder paths, the candidate hard disc and the candidate training folder, both empty at
 * first. load fills them from the local user configuration, and store writes them back; both use
 * this type's full name as the key.
 */
using DrabeTix.Runtime.Configuration;
namespace DrabeTix.Art.Design;

internal class UsedFolders
{
    #region  Members
    private string candidateHardDisc = string.Empty;
    private string candidateTrainFolder = string.Empty;
    #endregion


    #region API
    public void load()
    {
        XmlConfigurator configurator = ConfiguratorManager.GetLocalUserConfigurator();
        configurator.Configure(this, GetType().ToString());
    }

    public void store()
    {
        XmlConfigurator configurator = ConfiguratorManager.GetLocalUserConfigurator();
        configurator.Serialize(this, GetType().ToString());
    }
    #endregion

    public string CandidateHardDisc
    {
        get { return candidateHardDisc; }
        set
        {
            this.candidateHardDisc = value;
        }
    }

    public string CandidateTrainFolder
    {
        get { return candidateTrainFolder; }
        set
        {
            this.candidateTrainFolder = value;
        }
    }
}
