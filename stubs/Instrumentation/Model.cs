// Stand-in for the PerpetuumSoft instrument components, a commercial gauge renderer that these
// machines lack. It holds only the members that InstrumentForm uses: an instrument loaded from a
// plain XML stream (element boxes in instrument units), painted as boxes with their names and the
// sliders' values, and knobs that turn when their joint is pressed.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;

namespace PerpetuumSoft.Instrumentation.Model
{
	public class Element
	{
		internal Instrument Owner;
		internal Element Parent;
		internal readonly List<Element> Children = new List<Element>();
		internal Rectangle Box;
		internal Color Fill = Color.Empty;

		public string Name { get; set; }

		internal virtual bool Hit(Point p)
		{
			return Box.Contains(p);
		}

		internal virtual void Paint(Graphics g, Font font)
		{
			if (Fill != Color.Empty)
			{
				using (Brush brush = new SolidBrush(Fill)) g.FillRectangle(brush, Box);
			}
			if (!Box.IsEmpty)
			{
				g.DrawRectangle(Pens.Gray, Box);
				g.DrawString(Name, font, Brushes.White, Box.Location);
			}
		}

		internal virtual void Read(XElement x)
		{
			Name = (string)x.Attribute("Name");
			Box = new Rectangle((int?)x.Attribute("X") ?? 0, (int?)x.Attribute("Y") ?? 0, (int?)x.Attribute("Width") ?? 0, (int?)x.Attribute("Height") ?? 0);
			Fill = x.Attribute("Color") == null ? Color.Empty : Color.FromName((string)x.Attribute("Color"));
		}

		protected void Changed()
		{
			if (Owner != null) Owner.Recalculate();
		}
	}

	/// <summary>A hidden group hides what it holds.</summary>
	public class Group : Element
	{
		private bool visible = true;

		public bool Visible
		{
			get { return visible; }
			set { visible = value; Changed(); }
		}
	}

	/// <summary>The sliders in a scale run from 0 to its Maximum.</summary>
	public class Scale : Element
	{
		public double Maximum { get; set; }

		internal override void Read(XElement x)
		{
			base.Read(x);
			Maximum = (double)x.Attribute("Maximum");
		}
	}

	public class SliderBase : Element
	{
		private double value;

		public event EventHandler ValueChanged;

		public double Value
		{
			get { return value; }
			set
			{
				if (this.value == value) return;
				this.value = value;
				Changed();
				if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
			}
		}

		internal override void Paint(Graphics g, Font font)
		{
			base.Paint(g, font);
			using (Font big = new Font(font.FontFamily, font.Size * 2))
			{
				g.DrawString(Value.ToString("0.###"), big, Brushes.Lime, Box.X, Box.Y + font.Size * 1.5f);
			}
		}
	}

	public class Slider : SliderBase
	{
	}

	/// <summary>A round joint, X and Y its centre; a joint inside a slider is the knob that turns it.</summary>
	public class Joint : Element
	{
		private double radius;
		internal Point Center;

		public double Radius
		{
			get { return radius; }
			set { radius = value; Changed(); }
		}

		internal override bool Hit(Point p)
		{
			double dx = p.X - Center.X, dy = p.Y - Center.Y;
			return dx * dx + dy * dy <= radius * radius;
		}

		internal override void Paint(Graphics g, Font font)
		{
			float r = (float)radius;
			g.DrawEllipse(Pens.White, Center.X - r, Center.Y - r, 2 * r, 2 * r);
		}

		internal override void Read(XElement x)
		{
			base.Read(x);
			Center = Box.Location;
			Radius = (double)x.Attribute("Radius");
		}
	}

	public class Instrument
	{
		private readonly List<Element> elements = new List<Element>();

		internal event EventHandler Recalculated;

		/// <summary>Loads an instrument from its XML stream: one element a tag, later ones on top.</summary>
		internal Instrument(string stream)
		{
			foreach (XElement x in XElement.Parse(stream).Elements())
			{
				elements.Add(Load(x, null));
			}
		}

		private Element Load(XElement x, Element parent)
		{
			Element element = (Element)Activator.CreateInstance(typeof(Element).Assembly.GetType(typeof(Element).Namespace + "." + x.Name.LocalName, true));
			element.Owner = this;
			element.Parent = parent;
			element.Read(x);
			foreach (XElement child in x.Elements())
			{
				element.Children.Add(Load(child, element));
			}
			return element;
		}

		private static IEnumerable<Element> Shown(IEnumerable<Element> list)
		{
			foreach (Element element in list)
			{
				Group group = element as Group;
				if (group != null && !group.Visible) continue;
				yield return element;
				foreach (Element child in Shown(element.Children)) yield return child;
			}
		}

		public object GetObject(string name)
		{
			return All(elements).FirstOrDefault(e => e.Name == name);
		}

		private static IEnumerable<Element> All(IEnumerable<Element> list)
		{
			return list.SelectMany(e => new[] { e }.Concat(All(e.Children)));
		}

		public void Recalculate()
		{
			if (Recalculated != null) Recalculated(this, EventArgs.Empty);
		}

		internal Element ElementAt(Point p)
		{
			return Shown(elements).LastOrDefault(e => e.Hit(p));
		}

		internal void Paint(Graphics g, Font font)
		{
			foreach (Element element in Shown(elements)) element.Paint(g, font);
		}
	}
}
