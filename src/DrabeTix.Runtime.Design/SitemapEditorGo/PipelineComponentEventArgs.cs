/*
 * Event data for a pipeline component: a descriptor, an Enabled flag that every constructor starts
 * as true, and a read-only flag marking a pipeline-level event. The shape constructors take the
 * descriptor from a ComponentNode and leave it null for other shapes; only the two-argument
 * constructor can set the pipeline flag.
 */
using System;
using DrabeTix.Runtime.Sitemap;
using Northwoods.Go;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
	/// <summary>
	/// Summary description for PipelineComponentEventArgs.
	/// </summary>
	public class PipelineComponentEventArgs : EventArgs
	{
		private IComponentDescriptor componentDescriptor;
		private bool enabled;
		private bool pipeEvent;

		public PipelineComponentEventArgs(GoObject shape)
		{
			if(shape is ComponentNode)
			{
				// This stores the node's pipeline component descriptor itself, not the inner
				// Component that ComponentNode.ComponentDescriptor returns.
				componentDescriptor = ((ComponentNode)shape).PipelineComponentDescriptor;
			}

			enabled = true;
			pipeEvent = false;
		}

		public PipelineComponentEventArgs(IComponentDescriptor componentDescriptor)
		{
			this.componentDescriptor = componentDescriptor;
			enabled = true;
			pipeEvent = false;
		}

		public PipelineComponentEventArgs(GoObject shape, bool pipeEvent)
		{
			if(shape is ComponentNode)
			{
				componentDescriptor = ((ComponentNode)shape).PipelineComponentDescriptor;
			}
			
			enabled = true;
			this.pipeEvent = pipeEvent;
		}

		public IComponentDescriptor Component
		{
			get
			{
				return componentDescriptor;
			}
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

		public bool PipelineEvent
		{
			get
			{
				return pipeEvent;
			}
		}
	}
}
