/*
 * Dropzones are rectangles tied to a parent object; DropzoneList keeps them in order and finds a
 * zone by point, or a zone's index by matching bounds. For a PipelineBox parent, zone i lies
 * between component nodes i-1 and i, and ObjectBefore and ObjectAfter return those neighbours.
 */
using System.Drawing;
using System;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
	/// <summary>
	/// Summary description for DropZone.
	/// </summary>
	internal class DropzoneList
	{
		#region Attributes

		System.Collections.Generic.List<Dropzone> _Zones = new System.Collections.Generic.List<Dropzone>();

		#endregion

		#region Properties

		public System.Collections.Generic.List<Dropzone> Zones
		{
			get
			{
				return _Zones;
			}
			set
			{
				_Zones = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Compares Bounds values, not references, so an equal rectangle from another Dropzone
		/// object matches too; the first match wins and -1 means no match.
		/// </summary>
		public int GetIndex(Dropzone dropzone)
		{
			if(dropzone == null)
			{
				throw(new ArgumentNullException("dropzone"));
			}

			int index = -1;
			int localIndex = 0;

			foreach(Dropzone loopZone in _Zones)
			{
				if(loopZone.Bounds == dropzone.Bounds)
				{
					index = localIndex;
					break;
				}
				localIndex++;
			}

			return index;
		}

		/// <summary>
		/// Returns the first zone in list order whose rectangle holds the point, or null if none
		/// does.
		/// </summary>
		public Dropzone GetZoneByPoint(PointF point)
		{
			Dropzone drpzone = null;

			foreach(Dropzone zone in this.Zones)
			{
				if(zone.ContainsPoint(point))
				{
					drpzone = zone;
					break;
				}
			}

			return drpzone;

		}

		#endregion
	}

	internal class Dropzone
	{
		#region Attributes

		object parentObject;
		RectangleF bounds;

		#endregion

		#region Constructors

		public Dropzone(RectangleF bounds, object parentObject)
		{
			this.parentObject = parentObject;
			Bounds = bounds;
		}

		#endregion

		#region Properties

		public object ParentObject
		{
			get
			{
				return parentObject;
			}
			set
			{
				parentObject = value;
			}
		}

		#endregion

		#region Methods

		public bool ContainsPoint(PointF point)
		{
			return this.bounds.Contains(point);
		}

		public RectangleF Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
				bounds = value;
			}
		}

		/// <summary>
		/// With two nodes and zones 0 to 2: zone 0 gives null, zone 1 gives node 0 and zone 2 gives
		/// node 1. Any non-PipelineBox parent, or a zone not found in the list, gives null.
		/// </summary>
		public object ObjectBefore
		{
			get
			{
				object before = null;

				if(parentObject is PipelineBox)
				{
					PipelineBox parentBox = parentObject as PipelineBox;

					// If the pipeline box does not contain any components, we just return null
					if(parentBox.ComponentNodes.Count == 0)
					{
						return null;
					}

					int index = parentBox.Dropzones.GetIndex(this);
					
					if(index >= 1 && index <= parentBox.ComponentNodes.Count)
					{
						before = parentBox.ComponentNodes[index - 1];
					}
				}

				return before;
			}
		}

		/// <summary>
		/// With two nodes and zones 0 to 2: zone 0 gives node 0, zone 1 gives node 1 and zone 2,
		/// after the last node, gives null.
		/// </summary>
		public object ObjectAfter
		{
			get
			{
				object before = null;

				if(parentObject is PipelineBox)
				{
					PipelineBox parentBox = parentObject as PipelineBox;

					// If the pipeline box does not contain any components, we just return null
					if(parentBox.ComponentNodes.Count == 0)
					{
						return null;
					}

					int index = parentBox.Dropzones.GetIndex(this);
					
					if(index >= 0 && index < parentBox.ComponentNodes.Count)
					{
						before = parentBox.ComponentNodes[index];
					}
				}

				return before;
			}
		}

		#endregion

	}
}
