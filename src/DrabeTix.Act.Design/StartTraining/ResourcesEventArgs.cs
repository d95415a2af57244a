/*
 * Event data that passes one ActTrainResources object, given at construction, to event handlers.
 * It has no setter, so the reference cannot be replaced afterwards.
 */
using System;
using DrabeTix.Act.Design.Training;


namespace DrabeTix.Act.Design.StartTraining
{
	/// <summary>
	/// Event data carrying the training resources.
	/// </summary>
	public class ResourcesEventArgs : EventArgs
	{
		private ActTrainResources actTrainResources;

		public ResourcesEventArgs(ActTrainResources actTrainResources)
		{
			this.actTrainResources = actTrainResources;
		}

		public ActTrainResources ActTrainResources
		{
			get
			{
				return actTrainResources;
			}
		}

	}
}
