/*
 * Lets a component be handed a Processor instance.
 */
using DrabeTix.Runtime.Processor;


namespace DrabeTix.Runtime
{
	public interface IProcessable
	{
		void setProcessor(Processor.Processor processor);
	}
}
