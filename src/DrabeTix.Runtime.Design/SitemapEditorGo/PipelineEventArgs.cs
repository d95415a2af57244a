/*
 * Event data carrying a pipeline descriptor and an Enabled flag that starts as true. When built
 * from a diagram object, the descriptor comes from a PipelineBox and stays null for any other
 * object; it can also be passed in directly.
 */
using System;
using DrabeTix.Runtime.Sitemap;
using Northwoods.Go;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
	/// <summary>
	/// Summary description for PipelineEventArgs.
	/// </summary>
	public class PipelineEventArgs : EventArgs
	{
		private IPipelineDescriptor pipelineDescriptor;
		private bool enabled;

		public PipelineEventArgs(GoObject pipeline)
		{
			if(pipeline is PipelineBox)
			{
				pipelineDescriptor = ((PipelineBox)pipeline).PipelineDescriptor;
			}
			
			this.Enabled = true;
		}

		public PipelineEventArgs(IPipelineDescriptor pipelineDescriptor)
		{
			this.pipelineDescriptor = pipelineDescriptor;
			this.Enabled = true;
		}

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		public IPipelineDescriptor PipelineDescriptor
		{
			get
			{
				return pipelineDescriptor;
			}
		}
	}
}
