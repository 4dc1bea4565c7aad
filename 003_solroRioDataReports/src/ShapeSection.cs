/*
 * Holds one shape item: its drawing settings and the binding to its control. CreateForPage takes
 * visibility and border from the control and takes bounds and style from either the control or the
 * stored page values, according to the DefaultStyles flags. DrawShape passes the style to
 * ReportDrawing.DrawShape.
 */
using System;
using System.Drawing;

namespace solroRio.DataReports
{
	internal class ShapeSection : ReportItem
	{
		internal ShapeSettings Style;

		internal ShapeBinding Renderer;

		internal ShapeSection()
		{
		}


		internal ShapeSection(ref obtaDexControl control) :
			base(ref control)
		{
			obtaDexShape shape = (obtaDexShape)control;
			this.Style = new ShapeSettings(ref shape);
			this.Renderer = new ShapeBinding(ref shape);
			this.Renderer.Item = this;
		}

		internal static ShapeSection CreateForPage(ref ReportItem2 report, int index)
		{
			ShapeSection source = report.Shape;
			DefaultStyles changes = report.Changes;
			obtaDexShape shape = source.Renderer.Shape;
			ShapeSection section = new ShapeSection();
			section.Index = index;
			section.Control = source.Control;
			section.Visible = shape.Visible;
			section.Border = shape.Border;
			section.Renderer = source.Renderer;
			if ((int)(changes.FillDefault) != 0)
			{
				section.Bounds = new Bounds2(shape.Left, shape.Top, shape.Width, shape.Height, true);
			}
			else
			{
				section.Bounds = ((index <= 0 || report.Elements == null) ? source.Bounds : report.Elements[index]);
			}

			// A nonzero WidthDefault re-reads the shape settings from the control; zero reuses the
			// source's.
			if ((int)(changes.WidthDefault) != 0)
			{
				section.Style = new ShapeSettings(ref shape);
			}
			else
			{
				section.Style = source.Style;
			}

			return section;
		}

		/// <summary>
		/// Copies the section with cloned bounds; visibility and border are read from the Control
		/// object rather than from the source section's own fields.
		/// </summary>
		internal static ShapeSection Clone(ref ShapeSection source)
		{
			ShapeSection section = new ShapeSection();
			section.Index = source.Index;
			section.Control = source.Control;
			section.Bounds = Bounds2.Clone(ref source.Bounds);
			section.Style = source.Style;
			section.Visible = source.Control.Visible;
			section.Border = source.Control.Border;
			section.Renderer = source.Renderer;
			section.State = source.State;
			return section;
		}

		internal static void DrawShape(Graphics graphics, ShapeSection section, RectangleF bounds)
		{
			ShapeSettings style = section.Style;
			ReportDrawing.DrawShape(ref graphics, bounds, style.Style, style.BackColor, style.LineColor, style.LineStyle, style.LineWeight, style.EdgeRadius);
		}
	}
}
