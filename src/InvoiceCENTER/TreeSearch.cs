/*
 * Provides a field record whose box sorts by its bottom edge and prints as SVG, and a depth-first
 * search that expands states through a list of child functions until one state succeeds or 100000
 * nodes are visited; the stop flag, node count and success state live on the instance, so init()
 * resets them before each new search.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace InvoiceCENTER
{
	internal class myField : IComparable
	{
		public int CompareTo(object obj){
			// Orders by Box.Bottom, that is Y plus Height, so sorting lists fields from top to
			// bottom; anything that is not a myField, null included, throws.
			if (obj is myField ) {
				Rectangle _that = ((myField)obj).Box;
				return this.Box.Bottom.CompareTo(_that.Bottom);
			}
			throw new ArgumentException("BrariVio.myField: object is not a myField");
		}
		public string Name;
		public Rectangle Box;
		public Field poolField;
		public myField(string FieldName,Field poolField) { Name=FieldName; this.poolField=poolField; }
		public myField(string FieldName,Field poolField,int x,int y,int w,int h) { Name=FieldName; this.poolField=poolField; Box=new Rectangle(x,y,w,h); }

		public override string ToString() { return (Name.ToString()+Box.ToString()); }
		public string ToSVGString( string Style, string Suffix ) {
			// Box values are taken as tenths of a millimetre, so an X of 123 prints as 12.3mm.
			string SvgRect = "<g><rect x='"+(Box.X/10).ToString()+"."+(Box.X%10).ToString()+"mm' y='"+(Box.Y/10).ToString()+"."+(Box.Y%10).ToString()+"mm' width='"+(Box.Width/10).ToString()+"."+(Box.Width%10).ToString()+"mm' height='"+(Box.Height/10).ToString()+"."+(Box.Height%10).ToString()+"mm' style='"+Style+"'/>";
			string SvgText = "<text x='"+(Box.X/10).ToString()+"."+(Box.X%10).ToString()+"mm' y='"+(Box.Y/10).ToString()+"."+(Box.Y%10).ToString()+"mm'>"+Name+" "+Box.ToString()+Suffix+"</text></g>";
			return (SvgRect+SvgText);
		}
	}

	internal class TreeSearch
	{
		private static ITrace trace = TraceManager.GetTracer(typeof(TreeSearch));
		public List<childFunc> childFuncList = new List<childFunc>();

		public INodeState DFSsuccessState = null;
		private bool DFSglobalStop = false;
		private int nodeCount = 0;

		public void init() {
			DFSsuccessState = null;
			DFSglobalStop = false;
			nodeCount = 0;
		}

		public int getNodeCount() {
			return nodeCount;
		}

		public bool depthFirstSearch(INodeState nodeState, int depth)
		{
			if (this.DFSglobalStop) return false;

			nodeCount++;
			// The count covers the whole search, not one branch; the 100001st node sets the stop
			// flag and every pending call then returns false.
			if (nodeCount > 100000) {
				trace.WriteFine(String.Format("depthFirstSearch level {0}, nodeCount {1}: stopping tree search, too many nodes", depth, nodeCount));
				this.DFSglobalStop = true;
				return false;
			}

			trace.WriteFiner(String.Format("depthFirstSearch level {0}, nodeCount {1}", depth, nodeCount));
			trace.WriteFinest(nodeState.ToString());

			if (nodeState.success())
			{
				trace.WriteFine(String.Format("depthFirstSearch level {0}, nodeCount {1}: node state success", depth, nodeCount));
				this.DFSglobalStop = true;
				this.DFSsuccessState = nodeState;
				return true;
			}
			else
			{
				// Child functions run in list order; a child one of them produces is searched to
				// the end before the next function is tried, and the stop flag cuts off the
				// remaining siblings.
				foreach ( childFunc cf in this.childFuncList )
				{
					if (this.DFSglobalStop) break;
					INodeState child;
					if(cf(nodeState, out child))
					{
						trace.WriteFine(String.Format("{0} succeeded", cf.Method.Name));
						if (this.depthFirstSearch(child, depth+1))
						{
							return true;
						}
					}
				}
				return false;
			}
		}
	}
}
