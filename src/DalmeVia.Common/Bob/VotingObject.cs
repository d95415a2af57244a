/*
 * Pairs a voter count with a Bob result in two public fields set by the constructor.
 */
namespace Bob
{
  using ContSelfAdapt;
  //using DrabeTix.Extraction.Result.Interface;

  public class VotingObject
  {
    public VoterCount Counter;
    public BobResult bobRes;

    public VotingObject(VoterCount voterCount, BobResult result)
    {
      this.Counter = voterCount;
      this.bobRes = result;
    }
  }
}
