/*
 * An ordered list of the navigator's labels, drawn from top to bottom, that starts with the title,
 * text and error labels in that order. Lookups by name scan the list and throw
 * ArgumentOutOfRangeException when nothing matches. IndexOf and Remove also compare by name, so
 * the first label with an equal name is the one found. CalcSize and Draw stack the enabled labels
 * with one-pixel separators between them, and the navigator uses CalcSize for its own size and
 * Draw for painting.
 */
using System;
using System.Collections;
using System.Drawing;

namespace BELRAVEL.Adapters
{
	using Point = System.Drawing.Point;
	using Rectangle = System.Drawing.Rectangle;
	internal class NavigatorLabels : INavigatorLabels
	{
		public NavigatorLabels(Navigator navigator)
		{
			this.navigator = navigator;

			// Each label is bound to the navigator, so its changes trigger the navigator's
			// RefreshLayout.
			labelText = new NavigatorLabel(this.navigator, "Text");
			labelText.BackColor = SystemColors.InactiveCaption;
			labelText.Color = SystemColors.InactiveCaptionText;

			labelTitel = new NavigatorLabel(this.navigator, "Titel");
			labelTitel.BackColor = SystemColors.InactiveCaption;
			labelTitel.Color = SystemColors.InactiveCaptionText;
			labelTitel.Font = new Font (this.navigator.Font, FontStyle.Bold);

			labelError = new NavigatorLabel(this.navigator, "Error");
			labelError.BackColor = Color.OrangeRed;
			labelError.Color = Color.White;

			// The order of these calls is the drawing order.
			Add(labelTitel);
			Add(labelText);
			Add(labelError);
		}
		
		/// <summary>
		/// The new label is not added; callers must Add or Insert it.
		/// </summary>
		public INavigatorLabel CreateLabel(string name)
		{
			return new NavigatorLabel(navigator, name);
		}

		public void Add(INavigatorLabel label)
		{
			Labels.Add(label); 
		}

		public void Insert(int index, INavigatorLabel label)
		{
			Labels.Insert(index, label);
		}

		public void Remove(INavigatorLabel label)
		{
			// Throws when no label in the list shares the name.
			RemoveAt(IndexOf(label));
		}

		public void RemoveAt(int index)
		{
			Labels.RemoveAt(index);
		}

		public bool Contains(string name)
		{
			foreach(INavigatorLabel nl in Labels)
			{
				if (nl.Name == name)
				{
					return true;
				}
			}
			return false;
		}

		public INavigatorLabel this[string name]
		{
			get
			{
				foreach(INavigatorLabel nl in Labels)
				{
					if (nl.Name == name)
					{
						return nl;
					}
				}

				throw new ArgumentOutOfRangeException("name");
			}
		}

		public void Clear()
		{
			Labels.Clear();

			// The built-in labels stay reachable through their properties after removal; they stay
			// hidden if added back until they are enabled again.
			TextLabel.Enable = false;
			TitleLabel.Enable = false;
		}

		public int IndexOf(INavigatorLabel label)
		{
			int index = 0;
			foreach(INavigatorLabel nl in Labels)
			{
				if (nl.Name == label.Name)
				{
					return index;
				}

				index++;
			}

			throw new ArgumentOutOfRangeException("label");
		}

		public int Count
		{
			get
			{
				return Labels.Count;
			}
		}

		public INavigatorLabel TextLabel
		{
			get
			{
				return labelText;
			}
		}

		public INavigatorLabel TitleLabel
		{
			get
			{
				return labelTitel;
			}
		}

		public INavigatorLabel ErrorLabel
		{
			get
			{
				return labelError;
			}
		}

		public System.Collections.IEnumerator GetEnumerator()
		{
			return Labels.GetEnumerator();
		}
		
		public Size CalcSize()
		{
			// Starts at -1 so that the separator count is one less than the number of labels with
			// height. Example: three enabled labels of height 23 give 69 + 2 = 71.
			int labelCount = -1;
			Size returnSize = new Size(0,0);
			
			foreach(INavigatorLabel label in Labels)
			{
				if (label.Enable)
				{
					Size labelSize = label.Size;
				
					returnSize.Width = Math.Max(returnSize.Width, labelSize.Width);
					returnSize.Height += labelSize.Height;

					if (label.Size.Height > 0)
					{
						++labelCount;
					}
				
				}

			} // end foreach

			// One label or none needs no separator.
			if (labelCount > 0)
			{
				returnSize.Height += labelCount;
			}

			return returnSize;
		}

		public void Draw(Graphics graphics, Font font, Size sizeWorkspace)
		{
			int index = 0;
			// Width stays fixed at the workspace width; Height is the running top of the next
			// label.
			Size currentPoint = new Size(sizeWorkspace.Width, 0);

			foreach(INavigatorLabel label in Labels)
			{
				index++;

				if (label.Enable)
				{
					Size labelSize = label.Size;

					Rectangle rLabel = new Rectangle(0, currentPoint.Height,
													 currentPoint.Width, labelSize.Height);

					label.Draw(graphics, rLabel);
				
					currentPoint.Height += rLabel.Height; 

					// No separator follows the last label in the list or any label with zero
					// height.
					if ((index != Labels.Count) && (labelSize.Height > 0))
					{
						graphics.DrawLine(borderPen, new Point(0, currentPoint.Height), 
							new Point(sizeWorkspace.Width, currentPoint.Height));
						currentPoint.Height += 1;
					}
				}

			}
		}

		private readonly Navigator navigator;

		private readonly NavigatorLabel labelText;
		
		private readonly NavigatorLabel labelTitel;
		
		private readonly NavigatorLabel labelError;

		private readonly ArrayList	Labels = new ArrayList();

		private readonly Pen		borderPen = new Pen(Color.White);
	}
}
