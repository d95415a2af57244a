/*
 * Shows the caption and value of the document field under a resting mouse pointer in the
 * navigator's title and text labels. Assigning a data source wires it up: Init hooks mouse
 * movement on the image control, hides both labels and creates a timer whose events run on the
 * control's thread, and Term undoes each step. Each mouse move converts the pointer to metric
 * image coordinates and restarts the timer. When the timer fires, the current image's fields,
 * table cells included, are tested against the last position, and the labels are filled or hidden.
 */
using BELRAVEL;
using BELRAVEL.Data.Xml.Document;
using System.ComponentModel;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Timers;
using System.Windows.Forms;
using Rectangle = System.Drawing.Rectangle;

namespace DrabeTix.Data.Xml.Design
{
	internal class ReadOnlyToolTip : ISupportDocumentDataSource
	{
		private BELRAVELControl belravelControl;
		private ISCENameProvider belravelNameProvider;
		private IDocumentDataSource documentDataSource;
		private System.Timers.Timer timer;
		/// <summary>
		/// Last pointer position in metric image coordinates; it is null until the first move, and
		/// the timer handler reads Value, so it relies on a move having come first.
		/// </summary>
		private Point? lastImageMousePosition;

		public ReadOnlyToolTip(BELRAVELControl belravelControl, ISCENameProvider belravelNameProvider)
		{
			this.belravelControl = belravelControl;
			this.belravelNameProvider = belravelNameProvider;
		}
		private void Init()
		{
			((Control)this.belravelControl.ImageControl).MouseMove += ImageControl_MouseMove;
			this.belravelControl.Navigator.Labels.TextLabel.Enable = false;
			this.belravelControl.Navigator.Labels.TitleLabel.Enable = false;
			this.timer = new System.Timers.Timer(100);
			this.timer.Enabled = false;
			this.timer.Elapsed += timer_Elapsed;
			// Runs Elapsed on the image control's thread so the handler can change the labels and
			// refresh the control.
			this.timer.SynchronizingObject = (ISynchronizeInvoke)this.belravelControl.ImageControl;
		}

		private void Term()
		{
			((Control)this.belravelControl.ImageControl).MouseMove -= ImageControl_MouseMove;
			this.belravelControl.Navigator.Labels.TextLabel.Enable = true;
			this.belravelControl.Navigator.Labels.TitleLabel.Enable = true;
			this.timer.Enabled = false;
			this.timer.Elapsed -= timer_Elapsed;
			this.timer.Dispose();
			this.timer = null;
		}

		/// <summary>
		/// A field counts as hit only if it is on the shown image and has a non-empty zone whose
		/// bounds, grown by 10 on every side, contain the point; a 20x10 zone at (100,50) is tested
		/// as 40x30 at (90,40).
		/// </summary>
		private bool HitField(FieldBindingProxy field, int imgPosition, Point point)
		{
			if (field.ImageIndex >= 0 && imgPosition == field.ImageIndex)
			{
				if (field.Zone.Width > 0)
				{
					if (field.Zone.Height > 0)
					{
						// Rectangle is a struct, so inflating this copy leaves the field's zone
						// unchanged.
						Rectangle inflate = field.Zone;
						inflate.Inflate(10, 10);
						if (inflate.Contains(point))
						{
							return true;
						}
					}
				}
			}

			return false;
		}


		private void timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			int imgPosition = this.documentDataSource.ImageBindingSource.Position;

			FieldBindingProxy hitField = null;
			foreach (FieldBindingProxy field in this.documentDataSource.FieldBindingSource)
			{
				if (field.IsTableField is false)
				{
					if (HitField(field, imgPosition, this.lastImageMousePosition.Value))
					{
						hitField = field;
						break;
					}
				}
				else
				{
					foreach (TableRowBindingProxy row in field.TableProxy.Rows)
					{
						foreach (FieldBindingProxy cellField in row.CellProxies)
						{
							if (HitField(cellField, imgPosition, this.lastImageMousePosition.Value))
							{
								hitField = cellField;
								break;
							}
						}
					}
				}
			}

			this.belravelControl.ImageControl.BeginUpdate();


			if (hitField != null)
			{

				this.belravelControl.Navigator.Labels.TitleLabel.Text = this.belravelNameProvider.GetFieldCaption(hitField);
				this.belravelControl.Navigator.Labels.TextLabel.Text = hitField.Value;
				if (this.belravelControl.Navigator.Labels.TitleLabel.Enable is false)
				{
					this.belravelControl.Navigator.Labels.TitleLabel.Enable = true;
				}
				if (this.belravelControl.Navigator.Labels.TextLabel.Enable is false)
				{
					this.belravelControl.Navigator.Labels.TextLabel.Enable = true;
				}
			}
			else
			{
				this.belravelControl.Navigator.Labels.TitleLabel.Enable = false;
				this.belravelControl.Navigator.Labels.TextLabel.Enable = false;
			}

			this.belravelControl.ImageControl.EndUpdate();
			((Control)this.belravelControl).Refresh();

			// Otherwise the timer would keep firing every 100 ms; stopping it gives one update per
			// rest, until the next mouse move restarts it.
			this.timer.Enabled = false;
		}

		private void ImageControl_MouseMove(object sender, MouseEventArgs e)
		{
			Point metricPosition = this.belravelControl.ImageControl.ViewTransformer.WindowPixelToImagePixel(new Point(e.X, e.Y));
			metricPosition = this.belravelControl.ImageControl.ViewTransformer.ImagePixelToMetric(metricPosition);
			// The timer starts on the first move or when the position repeats, so the label
			// appears only after the mouse rests for 100 ms; any change hides the labels and restarts
			// the timer.
			if (this.lastImageMousePosition.HasValue is false || metricPosition == this.lastImageMousePosition.Value)
			{
				this.timer.Enabled = true;
			}
			else
			{
				this.timer.Enabled = false;
				this.belravelControl.Navigator.Labels.TitleLabel.Enable = false;
				this.belravelControl.Navigator.Labels.TextLabel.Enable = false;
				this.timer.Enabled = true;
			}
			this.lastImageMousePosition = metricPosition;

		}

		public IDocumentDataSource DocumentDataSource
		{
			get
			{
				return this.documentDataSource;
			}
			set
			{
				// Term runs before the swap so the old source's handlers and timer are not left
				// attached or doubled; a null value leaves the tooltip inactive.
				if (this.documentDataSource is not null)
				{
					Term();
				}

				this.documentDataSource = value;

				if (this.documentDataSource is not null)
				{
					Init();
				}
			}
		}
	}
}
