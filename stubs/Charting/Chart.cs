// A plain stand-in for System.Windows.Forms.DataVisualization.Charting, the framework's chart control.
// Mono's build of that library is unfinished (the first ChartAreas.Add throws NotImplementedException)
// and NuGet serves none for net48, so this one holds only the members that the query tool uses. It paints
// plainly: the titles, each series' points against time (bars for the column types, lines for Line and
// Area) and the series names as a legend, and it raises GetToolTipText for the point under the mouse.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
	public enum SeriesChartType { Area, Column, Line, StackedColumn }

	public enum ChartValueType { Auto, Double, DateTime }

	public enum Docking { Top, Right, Bottom, Left }

	public enum ChartElementType { Nothing, DataPoint }

	public class ChartNamedElement
	{
		internal Chart Owner;

		public string Name { get; set; }

		internal void Changed()
		{
			if (Owner != null) Owner.Invalidate();
		}
	}

	public class ChartNamedElementCollection<T> : Collection<T> where T : ChartNamedElement
	{
		private readonly Chart owner;

		internal ChartNamedElementCollection(Chart owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// A name that no element has gives null in this stub, as FindByName does, unlike the
		/// library, whose indexer throws an ArgumentException.
		/// </summary>
		public T this[string name]
		{
			get { return FindByName(name); }
		}

		public T FindByName(string name)
		{
			foreach (T element in this)
				if (element.Name == name) return element;
			return null;
		}

		/// <summary>
		/// Inserts without checking the name, so two elements may share one, unlike the library,
		/// which throws an ArgumentException for a duplicate name.
		/// </summary>
		protected override void InsertItem(int index, T item)
		{
			item.Owner = owner;
			base.InsertItem(index, item);
			owner.Invalidate();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			owner.Invalidate();
		}
	}

	public class LabelStyle
	{
		public string Format { get; set; }
	}

	public class Axis
	{
		private readonly LabelStyle labelStyle = new LabelStyle();

		public LabelStyle LabelStyle { get { return labelStyle; } }
	}

	public class ChartArea : ChartNamedElement
	{
		private readonly Axis axisX = new Axis();

		public Axis AxisX { get { return axisX; } }
	}

	/// <summary>
	/// Painting reads only the Font of the first legend and always lays the legend along the
	/// bottom, whereas the library places each legend by its Docking and honours Alignment and
	/// IsTextAutoFit, which this stub keeps but ignores.
	/// </summary>
	public class Legend : ChartNamedElement
	{
		public StringAlignment Alignment { get; set; }
		public Docking Docking { get; set; }
		public Font Font { get; set; }
		public bool IsTextAutoFit { get; set; }
		public Font TitleFont { get; set; }
	}

	/// <summary>
	/// Painting sets only Docking.Left titles along the side and stacks every other title, Bottom
	/// and Right included, along the top; it ignores BorderWidth, DockedToChartArea and
	/// IsDockedInsideChartArea, all of which the library uses to place a title.
	/// </summary>
	public class Title : ChartNamedElement
	{
		private string text = "";

		public int BorderWidth { get; set; }
		public string DockedToChartArea { get; set; }
		public Docking Docking { get; set; }
		public Font Font { get; set; }
		public bool IsDockedInsideChartArea { get; set; }

		public string Text
		{
			get { return text; }
			set { text = value ?? ""; Changed(); }
		}
	}

	public class DataPoint
	{
		private readonly Dictionary<string, string> customProperties = new Dictionary<string, string>();

		public double XValue { get; set; }
		public double[] YValues { get; set; }

		public string this[string name]
		{
			get { string value; return customProperties.TryGetValue(name, out value) ? value : null; }
			set { customProperties[name] = value; }
		}
	}

	public class DataPointCollection : Collection<DataPoint>
	{
		private readonly Series series;

		internal DataPointCollection(Series series)
		{
			this.series = series;
		}

		public int AddXY(object xValue, params object[] yValue)
		{
			DataPoint point = new DataPoint();
			point.XValue = xValue is DateTime ? ((DateTime)xValue).ToOADate() : Convert.ToDouble(xValue);
			point.YValues = Array.ConvertAll(yValue, y => Convert.ToDouble(y));
			Add(point);
			return Count - 1;
		}

		protected override void InsertItem(int index, DataPoint item)
		{
			base.InsertItem(index, item);
			series.Changed();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			series.Changed();
		}
	}

	public class Series : ChartNamedElement
	{
		private readonly DataPointCollection points;
		private SeriesChartType chartType = SeriesChartType.Column;

		public Series(string name)
		{
			Name = name;
			points = new DataPointCollection(this);
		}

		public ChartValueType XValueType { get; set; }
		public DataPointCollection Points { get { return points; } }

		public SeriesChartType ChartType
		{
			get { return chartType; }
			set { chartType = value; Changed(); }
		}
	}

	public class HitTestResult
	{
		public ChartElementType ChartElementType { get; set; }
		public int PointIndex { get; set; }
		public Series Series { get; set; }
	}

	public class ToolTipEventArgs : EventArgs
	{
		public ToolTipEventArgs(string text, HitTestResult result)
		{
			Text = text;
			HitTestResult = result;
		}

		public string Text { get; set; }
		public HitTestResult HitTestResult { get; private set; }
	}

	public class Chart : Control, ISupportInitialize
	{
		private static readonly Color[] Palette = { Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.Firebrick, Color.MediumPurple, Color.Goldenrod, Color.Teal, Color.SaddleBrown };

		private readonly ChartNamedElementCollection<ChartArea> chartAreas;
		private readonly ChartNamedElementCollection<Legend> legends;
		private readonly ChartNamedElementCollection<Title> titles;
		private readonly ChartNamedElementCollection<Series> series;
		private readonly List<KeyValuePair<RectangleF, HitTestResult>> drawnPoints = new List<KeyValuePair<RectangleF, HitTestResult>>();
		private readonly ToolTip toolTip = new ToolTip();
		private HitTestResult shownHit;

		public event EventHandler<ToolTipEventArgs> GetToolTipText;

		public Chart()
		{
			chartAreas = new ChartNamedElementCollection<ChartArea>(this);
			legends = new ChartNamedElementCollection<Legend>(this);
			titles = new ChartNamedElementCollection<Title>(this);
			series = new ChartNamedElementCollection<Series>(this);
			BackColor = Color.White;
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
		}

		public ChartNamedElementCollection<ChartArea> ChartAreas { get { return chartAreas; } }
		public ChartNamedElementCollection<Legend> Legends { get { return legends; } }
		public ChartNamedElementCollection<Title> Titles { get { return titles; } }
		public ChartNamedElementCollection<Series> Series { get { return series; } }

		public void BeginInit() { }

		public void EndInit() { }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			RectangleF area = new RectangleF(4, 4, Width - 8, Height - 8);
			drawnPoints.Clear();

			foreach (Title title in titles)
			{
				if (title.Text.Length == 0) continue;
				Font font = title.Font ?? Font;
				SizeF size = g.MeasureString(title.Text, font);
				if (title.Docking == Docking.Left)
				{
					g.TranslateTransform(area.Left, area.Top + (area.Height + size.Width) / 2);
					g.RotateTransform(-90);
					g.DrawString(title.Text, font, Brushes.Black, 0, 0);
					g.ResetTransform();
					area = new RectangleF(area.Left + size.Height, area.Top, area.Width - size.Height, area.Height);
				}
				else
				{
					g.DrawString(title.Text, font, Brushes.Black, area.Left + (area.Width - size.Width) / 2, area.Top);
					area = new RectangleF(area.Left, area.Top + size.Height, area.Width, area.Height - size.Height);
				}
			}
			if (series.Count == 0) return;

			// The legend: one swatch and name a series, along the bottom.
			Font legendFont = legends.Count > 0 && legends[0].Font != null ? legends[0].Font : Font;
			float lineHeight = legendFont.GetHeight(g) + 4;
			float x = area.Left;
			for (int s = 0; s < series.Count; s++)
			{
				using (Brush brush = new SolidBrush(Palette[s % Palette.Length]))
					g.FillRectangle(brush, x, area.Bottom - lineHeight + 4, 10, 10);
				g.DrawString(series[s].Name, legendFont, Brushes.Black, x + 14, area.Bottom - lineHeight);
				x += 24 + g.MeasureString(series[s].Name, legendFont).Width;
			}
			area.Height -= lineHeight + Font.GetHeight(g) + 4;

			// The times on the X axis, each a slot, and the Y range from zero to the largest value or stack.
			SortedDictionary<double, double> stacks = new SortedDictionary<double, double>();
			double yMin = 0, yMax = 0;
			foreach (Series s in series)
				foreach (DataPoint point in s.Points)
				{
					double stacked;
					stacks.TryGetValue(point.XValue, out stacked);
					stacks[point.XValue] = s.ChartType == SeriesChartType.StackedColumn ? stacked + point.YValues[0] : Math.Max(stacked, point.YValues[0]);
					yMin = Math.Min(yMin, point.YValues[0]);
					yMax = Math.Max(yMax, stacks[point.XValue]);
				}
			if (stacks.Count == 0) return;
			if (yMax == yMin) yMax = yMin + 1;
			List<double> times = new List<double>(stacks.Keys);
			string yMaxText = yMax.ToString("G4");
			float axisWidth = g.MeasureString(yMaxText, Font).Width + 4;
			RectangleF plot = new RectangleF(area.Left + axisWidth, area.Top + 8, area.Width - axisWidth, area.Height - 8);
			float slot = plot.Width / times.Count;
			Func<double, float> toY = value => plot.Bottom - (float)((value - yMin) / (yMax - yMin)) * plot.Height;
			g.DrawLine(Pens.Black, plot.Left, plot.Top, plot.Left, plot.Bottom);
			g.DrawLine(Pens.Black, plot.Left, toY(0), plot.Right, toY(0));
			g.DrawString(yMaxText, Font, Brushes.Black, area.Left, plot.Top);
			g.DrawString(yMin.ToString("G4"), Font, Brushes.Black, area.Left, plot.Bottom - Font.GetHeight(g));
			// Only the first chart area's X label format is read, and the series are plotted
			// whether or not any chart area exists, unlike the library, which draws series only
			// inside chart areas.
			string format = chartAreas.Count > 0 ? chartAreas[0].AxisX.LabelStyle.Format : null;
			for (int t = 0; t < times.Count; t += Math.Max(1, times.Count / 6))
			{
				string label = DateTime.FromOADate(times[t]).ToString(format);
				g.DrawString(label, Font, Brushes.Black, plot.Left + slot * (t + 0.5f) - g.MeasureString(label, Font).Width / 2, plot.Bottom + 2);
			}

			int columns = 0;
			foreach (Series s in series)
				if (s.ChartType == SeriesChartType.Column) columns++;
			int column = 0;
			double[] stackBase = new double[times.Count];
			for (int s = 0; s < series.Count; s++)
			{
				Series current = series[s];
				Color color = Palette[s % Palette.Length];
				List<PointF> line = new List<PointF>();
				for (int p = 0; p < current.Points.Count; p++)
				{
					DataPoint point = current.Points[p];
					int t = times.IndexOf(point.XValue);
					double value = point.YValues[0];
					RectangleF box;
					if (current.ChartType == SeriesChartType.Column || current.ChartType == SeriesChartType.StackedColumn)
					{
						bool stacked = current.ChartType == SeriesChartType.StackedColumn;
						float width = stacked ? slot * 0.6f : slot * 0.8f / columns;
						float left = plot.Left + slot * t + (stacked ? slot * 0.2f : slot * 0.1f + width * column);
						double bottom = stacked ? stackBase[t] : 0;
						float top = toY(bottom + value), baseline = toY(bottom);
						box = RectangleF.FromLTRB(left, Math.Min(top, baseline), left + width, Math.Max(top, baseline));
						if (stacked) stackBase[t] += value;
						using (Brush brush = new SolidBrush(color))
							g.FillRectangle(brush, box);
					}
					else
					{
						PointF at = new PointF(plot.Left + slot * (t + 0.5f), toY(value));
						line.Add(at);
						box = new RectangleF(at.X - 4, at.Y - 4, 8, 8);
					}
					HitTestResult hit = new HitTestResult();
					hit.ChartElementType = ChartElementType.DataPoint;
					hit.PointIndex = p;
					hit.Series = current;
					drawnPoints.Add(new KeyValuePair<RectangleF, HitTestResult>(box, hit));
				}
				if (current.ChartType == SeriesChartType.Column) column++;
				if (current.ChartType == SeriesChartType.Area && line.Count > 0)
				{
					line.Insert(0, new PointF(line[0].X, toY(0)));
					line.Add(new PointF(line[line.Count - 1].X, toY(0)));
					using (Brush brush = new SolidBrush(Color.FromArgb(128, color)))
						g.FillPolygon(brush, line.ToArray());
					line.RemoveAt(0);
					line.RemoveAt(line.Count - 1);
				}
				if (line.Count > 1)
					using (Pen pen = new Pen(color, 2))
						g.DrawLines(pen, line.ToArray());
			}
		}

		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			// The points drawn last may be gone; none is hit again until the next paint.
			drawnPoints.Clear();
			base.OnInvalidated(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			HitTestResult hit = null;
			foreach (KeyValuePair<RectangleF, HitTestResult> drawn in drawnPoints)
				if (drawn.Key.Contains(e.Location)) hit = drawn.Value;
			if (hit == shownHit) return;
			shownHit = hit;
			toolTip.Hide(this);
			if (hit == null || GetToolTipText == null) return;
			ToolTipEventArgs args = new ToolTipEventArgs("", hit);
			GetToolTipText(this, args);
			if (args.Text.Length > 0)
				toolTip.Show(args.Text, this, e.X + 12, e.Y + 12);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			shownHit = null;
			toolTip.Hide(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) toolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}
