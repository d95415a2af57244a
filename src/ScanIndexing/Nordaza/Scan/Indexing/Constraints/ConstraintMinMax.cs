using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Indexing.Constraints
{
	/// <summary>The range a numeric field's value must lie in.</summary>
	public class ConstraintMinMax : IConstraint
	{
		[ConfigNodeValue("Min")]
		public double Min = double.MinValue;
		[ConfigNodeValue("Max")]
		public double Max = double.MaxValue;

		public bool IsValid(double value)
		{
			return value >= Min && value <= Max;
		}

		public void Serialize(IConfigNode node)
		{
			ConfigNodeOperations.Transform(node, this);
		}

		public void Deserialize(IConfigNode node)
		{
			ConfigNodeOperations.Transform(this, node, false);
		}
	}
}
