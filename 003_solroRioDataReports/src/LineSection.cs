/*
 * Holds one line item: its stroke settings, its two end points and the binding to its control. It
 * has no box bounds, so Left, Top, Width, Height and SetTop are derived from the end points.
 * CreateForPage picks either the control's current points or the stored points for the page.
 * DrawLine converts the points to the surface's units and offsets them before drawing.
 */
using System;
using System.Drawing;

namespace solroRio.DataReports
{
	internal class LineSection : ReportItem
	{
		internal LineSettings Style;

		/// <summary>
		/// Either end may hold the larger coordinate, so the extents below use the minimum and the
		/// absolute difference.
		/// </summary>
		internal LineSegment2 Geometry;

		internal LineBinding Renderer;

		internal LineSection()
		{
		}


		internal LineSection(ref obtaDexControl control) :
			base(ref control)
		{
			obtaDexLine line = (obtaDexLine)control;
			this.Style = new LineSettings(ref line);
			this.Geometry = new LineSegment2(ref line, false);
			this.Renderer = new LineBinding(ref line);
			this.Renderer.Item = this;
		}

		internal static LineSection CreateForPage(ref ReportItem2 report, int index)
		{
			LineSection source = report.Line;
			DefaultStyles changes = report.Changes;
			obtaDexLine line = source.Renderer.Line;
			LineSection section = new LineSection();
			section.Index = index;
			section.Control = source.Control;
			section.Visible = line.Visible;
			section.Renderer = source.Renderer;
			if ((int)(changes.OpacityDefault) != 0)
			{
				section.Style = new LineSettings(ref line);
			}
			else
			{
				section.Style = source.Style;
			}
			// A nonzero RadiusDefault rebuilds the points from the control; otherwise the page's
			// stored segment at index is used, or the source's for index 0 or below or when
			// Elements is null.
			if ((int)(changes.RadiusDefault) != 0)
			{
				section.Geometry = new LineSegment2(ref line, true);
			}
			else
			{
				section.Geometry = ((index <= 0 || report.Elements == null) ? source.Geometry : report.LineElements[index]);
			}

			return section;
		}

		internal static LineSection Clone(ref LineSection source)
		{
			LineSection section = new LineSection();
			section.Index = source.Index;
			section.Control = source.Control;
			section.Style = source.Style;
			section.Geometry = LineSegment2.Clone(ref source.Geometry);
			section.Visible = source.Visible;
			section.IsCloned = true;
			section.Renderer = source.Renderer;
			section.State = source.State;
			return section;
		}

		internal override float Left()
		{
			if (this.Geometry.X1 > this.Geometry.X2)
			{
				return this.Geometry.X2;
			}

			return this.Geometry.X1;
		}

		internal override float Top()
		{
			return LineSection.GetTop(ref this.Geometry);
		}

		/// <summary>
		/// Shifts the whole segment by the difference from the current top, keeping its length and
		/// direction. Example: with Y1 = 2 and Y2 = 0.5, SetTop(1) passes 0.5 to Move.
		/// </summary>
		internal override void SetTop(float value)
		{
			LineSegment2.Move(ref this.Geometry, value - LineSection.GetTop(ref this.Geometry));
		}

		internal override float Height()
		{
			if (this.Geometry.Y1 > this.Geometry.Y2)
			{
				return this.Geometry.Y1 - this.Geometry.Y2;
			}

			return this.Geometry.Y2 - this.Geometry.Y1;
		}

		internal override float Width()
		{
			if (this.Geometry.X1 > this.Geometry.X2)
			{
				return this.Geometry.X1 - this.Geometry.X2;
			}

			return this.Geometry.X2 - this.Geometry.X1;
		}

		private static float GetTop(ref LineSegment2 segment)
		{
			if (segment.Y1 > segment.Y2)
			{
				return segment.Y2;
			}

			return segment.Y1;
		}

		/// <summary>
		/// x and y are the base position and offsetY an extra vertical shift in the geometry's
		/// units. On a Display unit, geometry and offsetY are multiplied by 96 and the DPI scale,
		/// while x and y get the scale only when scaled is true. Example: X1 = 1, scale 1.25 and
		/// unscaled x = 10 give 130. Other units add the values unchanged.
		/// </summary>
		internal static void DrawLine(Graphics graphics, LineSection section, float y, float x, float offsetY, bool scaled)
		{
			float x1;
			float y1;
			float x2;
			float y2;
			float top;
			LineSettings style = section.Style;
			LineSegment2 geometry = section.Geometry;
			if (graphics.PageUnit == GraphicsUnit.Display)
			{
				float dpiScale = ReportDrawing.GetScaleDpi();
				top = y * ((!scaled) ? 1f : dpiScale) + offsetY * 96f * dpiScale;
				x1 = geometry.X1 * 96f * dpiScale + x * ((!scaled) ? 1f : dpiScale);
				y1 = geometry.Y1 * 96f * dpiScale + top;
				x2 = geometry.X2 * 96f * dpiScale + x * ((!scaled) ? 1f : dpiScale);
				y2 = geometry.Y2 * 96f * dpiScale + top;
			}
			else
			{
				top = y + offsetY;
				x1 = geometry.X1 + x;
				y1 = geometry.Y1 + top;
				x2 = geometry.X2 + x;
				y2 = geometry.Y2 + top;
			}

			ReportDrawing.DrawLine(ref graphics, x1, y1, x2, y2, style.Color, style.Style, style.Weight);
		}
	}
}
