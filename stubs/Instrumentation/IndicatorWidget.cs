// Stand-in for the PerpetuumSoft instrument components' widget (see Model.cs): paints the instrument
// at the zoom, finds the element under a point, and turns a knob whose joint is pressed.
using System.Drawing;
using System.Windows.Forms;
using PerpetuumSoft.Instrumentation.Model;

namespace PerpetuumSoft.Instrumentation.Windows.Forms
{
	public class IndicatorWidget : UserControl
	{
		// The instrument's units per pixel at zoom 1.
		private const double UnitsPerPixel = 5;
		private Instrument instrument;
		private string instrumentationStream;
		private double zoomScale = 1;

		public IndicatorWidget()
		{
			DoubleBuffered = true;
		}

		public string InstrumentationStream
		{
			get { return instrumentationStream; }
			set
			{
				instrumentationStream = value;
				instrument = new Instrument(value);
				instrument.Recalculated += (sender, e) => Invalidate();
				Invalidate();
			}
		}

		public Instrument Instrument
		{
			get { return instrument; }
		}

		public double ZoomScale
		{
			get { return zoomScale; }
			set { zoomScale = value; Invalidate(); }
		}

		public bool HideFocusRectangle { get; set; }

		public double Maximum { get; set; }

		public double Minimum { get; set; }

		private float PixelsPerUnit
		{
			get { return (float)(zoomScale / UnitsPerPixel); }
		}

		public Element GetElementAt(int x, int y)
		{
			return instrument.ElementAt(new Point((int)(x / PixelsPerUnit), (int)(y / PixelsPerUnit)));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A left press on a knob's joint steps its slider: up on the joint's right half, down on
			// its left half, wrapping round like a rotary knob.
			Joint joint = GetElementAt(e.X, e.Y) as Joint;
			SliderBase slider = joint == null ? null : joint.Parent as SliderBase;
			Scale scale = slider == null ? null : slider.Parent as Scale;
			if (e.Button == MouseButtons.Left && scale != null)
			{
				double value = slider.Value + (e.X / PixelsPerUnit >= joint.Center.X ? 1 : -1);
				slider.Value = value > scale.Maximum ? 0 : value < 0 ? scale.Maximum : value;
			}
			base.OnMouseDown(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (instrument == null) return;
			e.Graphics.ScaleTransform(PixelsPerUnit, PixelsPerUnit);
			using (Font font = new Font(FontFamily.GenericSansSerif, 40, GraphicsUnit.Pixel))
			{
				instrument.Paint(e.Graphics, font);
			}
		}
	}
}
