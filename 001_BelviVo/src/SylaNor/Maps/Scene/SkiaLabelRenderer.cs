/*
 * Places and draws text labels on a Skia canvas. A line-following label is anchored at the
 * midpoint of its longest segment that is at least as long as the measured label width. The label
 * is rotated to that segment's angle and ranked by the segment's length. Elements without a
 * positive rank are dropped. Unless the tree is disabled, only the top-ranked element per label
 * text is kept, and unrotated labels that overlap earlier ones are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using LanraVia.Geo;
using LanraVia.Geo.RTree;
using LanraVia.Qmv;
using BelviVo;

namespace SylaNor.Maps.Scene
{
	public class SkiaLabelRenderer
	{
		private bool _dontUseTree;

		public SkiaLabelRenderer(bool dontUseTree)
		{
			_dontUseTree = dontUseTree;
		}

		/// <summary>
		/// Reports whether segment p1-p2 can hold a label of the given width. On success it gives
		/// the midpoint and angle, and in both cases it gives the degree length as drworder.
		/// </summary>
		private bool findLineCenterAndAngle(SKPoint p1, SKPoint p2, float lablesize, out double angle, out SKPoint  p, out double drworder)
		{
			double dist;
			p = new SKPoint();
			angle = 0;

			float fact = 1;

			dist = Calculations.CalcDistDegreeQuick(p1.X, p1.Y, p2.X, p2.Y) * fact;
			// degree length of line, no projection (as opposed to distance())

			if (dist < lablesize)
			{
				drworder = dist;
				return false; // line too short
			}

			angle = Calculations.CalAngleCourse(p1.X, p1.Y, p2.X, p2.Y);

			// Folds the angle into -90..90 so text is never upside down: 135 becomes -45 and -120
			// becomes 60.
			if (angle > 90)
				angle -= 180;
			if (angle < -90)
				angle += 180;

			p = new SKPoint ((p1.X+p2.X)/2f,(p1.Y+p2.Y)/2f);
			drworder = dist;
			return true;
		}

		private float GetLabelSize(SingleStyle style, float factor)
		{
			return style.Size * factor * QvxApp.Settings.Maps.RenderScaleFactor;
		}

		public void Render(SKCanvas canvas, SKRect canvasrect, List<SceneElementSK> textelements, float fontfactor)
		{

			foreach (SceneElementSK te in textelements)
			{

				float wp = SkiaRenderer.GetCachedPaint(te.Style, fontfactor, 1f).MeasureText(te.Label);

				if (te.Style.IsPolylineText)
				{
					SKPoint[] pts = te.Points [0];
					int best = 0;
					for (int i = 0; i < pts.Length - 1; i++)
					{
						double a;
						SKPoint p;
						double drworder;
						// Keeps the longest fitting segment: a length of 0.0123 gives rank 1230,
						// which must beat the best so far.
						if (findLineCenterAndAngle(pts [i], pts [i + 1], wp, out a, out p,out drworder) && (int)(drworder*100000) > best)
						{
							te.Point1 = p;
							te.Angle = a;
							te.Draworder = (int)(drworder*100000);
							best = te.Draworder;
						}
						else if (best == 0)
						{
							// While no segment has fitted yet, a zero rank marks the element to be
							// filtered out.
							te.Draworder = 0;
						}

					}

				}
				else if (te.Style.IsLabel)
				{
					var xx = te.Point1;
					te.Point1 = xx; // somewhere to store where to start making label. Not now, now use center
				}
			}


			var x = textelements.Where(te => te.Draworder>0).
				OrderBy(te => te.Label).ThenByDescending(te => te.Draworder).ToList(); // for developement, shoud not be necessary sot do it here


			if (!_dontUseTree)
			{

				// Variant 2: Delete duplicates


				string prevlabel="";
				int no = 0;
				int not_nearer_than=1;

				foreach ( SceneElementSK te in x)
				{

					if (prevlabel != te.Label)
					{
						prevlabel=te.Label;
						no=0;
					}

					// With not_nearer_than at 1, every element after the top-ranked one for the
					// same text loses its label.
					if (++no>not_nearer_than)
					{
						te.Label=null;
					}
				}
			}
				
			RTreeOverlap rtree = new RTreeOverlap();
			foreach (SceneElementSK te in x.Where(te=>te.Label!=null).OrderBy(te=>te.Label))
			{

				if (te.Angle == 0)
				{


					if (!_dontUseTree)
					{
					// if already plotted, don't plot again, use this check in disrimnative view only
					if (rtree.IsOverlapping(te.Point1.X, te.Point1.Y, te.Label.Length * 20, 20, "", RTreeOverlap.eCheckMode.None, true, true))
						continue;
					}

					SkiaRenderer.DrawLabel(canvas, te, fontfactor);
				}
				else
				{
					// Restores the canvas transform so the rotation does not carry over to later
					// labels.
					using (new SKAutoCanvasRestore (canvas))
					{
						canvas.RotateDegrees((float)te.Angle, te.Point1.X, te.Point1.Y);
						SkiaRenderer.DrawLabel(canvas, te, fontfactor);
					}
				}
			}
				
		}
	}
}
