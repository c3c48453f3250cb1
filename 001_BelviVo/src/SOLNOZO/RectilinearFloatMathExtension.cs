using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLNOZO
{
	/// <summary>
	/// Contains algebraic and geometric operations with <see cref="SOLNOZO.QMT"/>.
	/// </summary>
	public static class RectilinearFloatMathExtension
	{
		/// <summary>
		/// Tests whether a <see cref="SOLNOZO.QMT"/> lies entirely within a <see cref="SOLNOZO.bMh"/>'d area.
		/// </summary>
		/// <param name="a"><see cref="SOLNOZO.QMT"/> to check.</param>
		/// <param name="container"><see cref="SOLNOZO.bMh"/> to test against.</param>
		/// <param name="constrainedRect"><paramref name="a"/> moved back by the amount it exceeds
		/// <paramref name="container"/>'s bounds.</param>
		/// <returns>True if <paramref name="constrainedRect"/> lies entirely within <paramref name="container"/>'s bounds.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool MoveInside(this QMT a, bMh container, out QMT constrainedRect)
		{
			// This mirrors the integer MoveInside, but on floats, so the edges land exactly
			// without rounding.
			float xOffset;
			float yOffset;
			float width;
			float height;
			constrainedRect = a;
			// Origins are cleared to zero before the far edges are checked. A rectangle wider or
			// taller than container is pushed back past zero, and false is returned.
			if (constrainedRect.X < 0)
			{
				xOffset = -constrainedRect.X;
				constrainedRect.X += xOffset;
			}

			if (constrainedRect.Y < 0)
			{
				yOffset = -constrainedRect.Y;
				constrainedRect.Y += yOffset;
			}

			if (constrainedRect.qFr() > container.Width)
			{
				// The difference is negative, so adding it pulls the rectangle back by the
				// overshoot. For example, a container width of 640 and a right edge of 700.5 move
				// X by -60.5.
				width = container.Width - constrainedRect.qFr();
				constrainedRect.X += width;
			}

			if (constrainedRect.UFu() > container.jGX())
			{
				height  = container.jGX() - constrainedRect.UFu();
				constrainedRect.Y += height;
			}

			// The shifted result is reported here; constrainedRect keeps the moved rectangle even
			// when false is returned.
			if (constrainedRect.X < 0)
			{
				return false;
			}

			if (constrainedRect.Y < 0)
			{
				return false;
			}

			if (constrainedRect.qFr() > container.Width)
			{
				return false;
			}

			if (constrainedRect.UFu() > container.jGX())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Gets the overlap ratio between two <see cref="SOLNOZO.QMT"/>'s.
		/// </summary>
		/// <param name="rectOri">Original <see cref="SOLNOZO.QMT"/>.</param>
		/// <param name="rectNew">New <see cref="SOLNOZO.QMT"/> to compare.</param>
		/// <returns>Area of the intersection divided by the smaller of both areas.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static float OverlapRatio(this QMT rectOri, QMT rectNew)
		{
			// Both areas are taken before intersecting, because the ratio divides by the smaller
			// one.
			float __areaOri = rectOri.Width * rectOri.bG1();
			float __areaNew = rectNew.Width * rectNew.bG1();
			var __clip = Intersect(rectOri, rectNew);
			float __areaClip = (__clip.Width * __clip.bG1());
			// The divisor is the smaller area, so a rectangle lying fully inside the other scores
			// 1. For example, 10 by 10 and 20 by 20 sharing a 5 by 10 strip give 50 / 100 = 0.5. A
			// zero-area input divides by zero and gives NaN or infinity rather than throwing.
			float __scaler = __areaClip / Math.Min(__areaOri, __areaNew);
			return __scaler;
		}

		/// <summary>
		/// Calculates <see cref="SOLNOZO.QMT"/>'s height multiplied by its width.
		/// </summary>
		/// <param name="rectOri">Source <see cref="SOLNOZO.QMT"/>.</param>
		/// <returns>Area as a single float.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static float Area(this QMT rectOri) => rectOri.Width * rectOri.bG1();

		/// <summary>
		/// Calculates the x and y-axis center of a <see cref="SOLNOZO.QMT"/>.
		/// </summary>
		/// <param name="a">Source <see cref="SOLNOZO.QMT"/>.</param>
		/// <returns>A <see cref="SOLNOZO.VMo"/> instance of the center.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static VMo Center(this QMT a) => new VMo(a.X + (a.Width / 2f), a.Y + (a.bG1() / 2f));

		/// <summary>
		/// Returns all corners of a <see cref="SOLNOZO.QMT"/>.
		/// </summary>
		/// <param name="rect"><see cref="SOLNOZO.QMT"/> whose vertices to return.</param>
		/// <returns>An array of <see cref="SOLNOZO.VMo"/>'s containing the <see cref="SOLNOZO.QMT"/>'s vertices.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static VMo[] GetVertices(this QMT rect)
			=> new VMo[]
			{
			new VMo(rect.X, rect.Y), //TL
			new VMo(rect.qFr(), rect.Y), //TR
			new VMo(rect.qFr(), rect.UFu()), //BR
			new VMo(rect.X, rect.UFu()), //BL
			};

		/// <summary>
		/// Tests whether a <see cref="SOLNOZO.QMT"/> only "exists" along a single axis.
		/// </summary>
		/// <param name="a"><see cref="SOLNOZO.QMT"/> to test.</param>
		/// <returns>True if <see cref="SOLNOZO.QMT"/> has either 0 width or 0 height.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool IsFlat(this QMT a)
			=> a.Width == 0 || a.bG1() == 0;

		/// <summary>
		/// Scales a <see cref="SOLNOZO.QMT"/>'s position and dimensions up by a multiple.
		/// </summary>
		/// <param name="rect">The <see cref="SOLNOZO.QMT"/> to scale.</param>
		/// <param name="scaleFactor">The multiple to scale by.</param>
		/// <param name="iterations">Number of <paramref name="scaleFactor"/> iterations to apply.</param>
		/// <returns>Scaled <see cref="SOLNOZO.QMT"/>.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static QMT ScaleUp(this QMT rect, int iterations = 1,  float scaleFactor = 2f)
		{
			QMT __newRect;
			// The factor is raised to the power of iterations: three iterations of 2 give 8.
			// Position is multiplied as well as size, so scaling is about the origin, not the
			// center. Negative iterations scale down.
			float scaler = (float)Math.Pow(scaleFactor, iterations);
			__newRect = default;
			__newRect.X = rect.X * scaler; 
			__newRect.Y = rect.Y * scaler;
			__newRect.Width = rect.Width * scaler;
			__newRect.CGs(rect.bG1() * scaler); 
			return __newRect;
		}

		/// <summary>
		/// Scales a <see cref="SOLNOZO.QMT"/>'s position and dimensions down by a multiple.
		/// </summary>
		/// <param name="rect">The <see cref="SOLNOZO.QMT"/> to scale.</param>
		/// <param name="scaleFactor">The multiple to scale by.</param>
		/// <param name="iterations">Number of <paramref name="scaleFactor"/> iterations to apply.</param>
		/// <returns>Scaled <see cref="SOLNOZO.QMT"/>.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static QMT ScaleDown(this QMT rect, int iterations = 1, float scaleFactor = 2f)
		{
			// This is the reciprocal of the ScaleUp multiplier; the defaults with three iterations
			// give 1/8. Position shrinks too, toward the origin.
			float scaler = (1 / (float)Math.Pow(scaleFactor, iterations));
			var newRect = default(QMT);
			newRect.X = rect.X * scaler;
			newRect.Y = rect.Y * scaler;
			newRect.Width = rect.Width * scaler;
			newRect.CGs(rect.bG1() * scaler);
			return newRect;
		}

		/// <summary>
		/// Zooms a <see cref="SOLNOZO.QMT"/> by a specified multiple on both x and y-axis.
		/// </summary>
		/// <param name="a">Source <see cref="SOLNOZO.QMT"/> to be zoomed.</param>
		/// <param name="widthAddAmount">Multiple of the width to increase it by.</param>
		/// <param name="heightAddAmount">Multiple of the height to increase it by.</param>
		/// <param name="bounds">Size the result is limited to, unless empty.</param>
		/// <returns>Zoomed <see cref="SOLNOZO.QMT"/>.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static QMT Zoom(this QMT a, double widthAddAmount, double heightAddAmount, bMh bounds = default)
		{
			QMT result;

			result = default;
			// Half the growth goes on each side to keep the center fixed. For example, Width 40
			// and 0.5 move X back 10 and give Width 60. No rounding is done, unlike the integer
			// Zoom.
			result.X = (float)(a.X - (a.Width * widthAddAmount / 2));
			result.Y = (float)(a.Y - (a.bG1() * heightAddAmount / 2));
			result.Width = (float)(a.Width + (a.Width * widthAddAmount));
			result.CGs((float)(a.bG1() + (a.bG1() * heightAddAmount)));

			// The bounds limit applies only when bounds does not pass BGt; it is anchored at the
			// default point.
			if (!bounds.BGt())
				result.rFL(new QMT(default(VMo), bounds));

			return result;
		}

		/// <summary>
		/// Scales a <see cref="SOLNOZO.QMT"/>'s position and dimensions by a factor.
		/// </summary>
		/// <param name="rect">The <see cref="SOLNOZO.QMT"/> to scale.</param>
		/// <param name="scaleFactor">The factor to scale by.</param>
		/// <returns>Scaled <see cref="SOLNOZO.QMT"/>.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static QMT Scale(this QMT rect, float scaleFactor)
		{
			var newRect = default(QMT);
			// Every field is multiplied, including the origin, so the rectangle moves away from or
			// toward the origin as it scales.
			newRect.X = rect.X * scaleFactor;
			newRect.Y = rect.Y * scaleFactor;
			newRect.Width = rect.Width * scaleFactor;
			newRect.CGs(rect.bG1() * scaleFactor);
			return newRect;
		}

		/// <summary>
		/// Makes a new <see cref="SOLNOZO.QMT"/> that conforms to the aspect of a <see cref="SOLNOZO.bMh"/>.
		/// </summary>
		/// <param name="rect"><see cref="SOLNOZO.QMT"/> to conform.</param>
		/// <param name="refRect"><see cref="SOLNOZO.bMh"/> to take aspect from.</param>
		/// <param name="uniformToLargest">Not used; the result is always centered.</param>
		/// <returns><see cref="SOLNOZO.QMT"/> whose aspect conforms to <paramref name="refRect"/>'s.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static QMT FitAspect(this QMT rect, bMh refRect, bool uniformToLargest = true)
			=> ConformToAspect(rect, refRect.Width / refRect.jGX(), true);

		/// <summary>
		/// Makes a new <see cref="SOLNOZO.QMT"/> conforming to a specified aspect by changing 
		/// either its width or its height, whichever changes the area least.
		/// </summary>
		/// <param name="rect"><see cref="SOLNOZO.QMT"/> to resize.</param>
		/// <param name="aspect">Width to height ratio to conform to.</param>
		/// <param name="uniformToLargest">Keeps the result centered on <paramref name="rect"/>'s center.</param>
		/// <returns><see cref="SOLNOZO.QMT"/> whose aspect conforms to <paramref name="aspect"/>.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static QMT ConformToAspect(this QMT rect, float aspect, bool uniformToLargest = true)
		{
			float y;
			float x;
			// These are the two candidates: a new width keeping the height, or a new height
			// keeping the width.
			var scaledWidth = rect.bG1() * aspect;
			var scaledHeight = rect.Width * (1f / aspect);
			// Each score is the old area over the candidate area, minus one; the one nearer zero
			// wins. For example, 200 by 100 with aspect 1 scores 200/100 - 1 = 1 for width and
			// 100/200 - 1 = -0.5 for height, so the height becomes 200.
			float areaLostMultiplier = ((Area(rect) / (scaledWidth * rect.bG1())) - 1);
			var areaCalcB = Area(rect) / (scaledHeight * rect.Width);
			areaCalcB--;
			// On a tie the height branch below is taken.
			if (Math.Abs(areaLostMultiplier) < Math.Abs(areaCalcB))
			{
				x = 0;
				if (uniformToLargest)
				{
					// The shift is half the width change, so the center is kept. For example, a
					// width going from 100 to 200 moves X back by 50.
					x = -(scaledWidth - rect.Width) / 2;
				}
				return new QMT(rect.X + x, rect.Y, scaledWidth, rect.bG1());
			}

			y = 0;
			if (uniformToLargest)
			{
				// The shift is half the height change, so the vertical center stays where it was.
				y = -(scaledHeight - rect.bG1()) / 2;
			}
			return new QMT(rect.X, rect.Y + y, rect.Width, scaledHeight);
		}

		/// <summary>
		/// Gets the min and max result of a set of <see cref="SOLNOZO.PixelRect"/>'s.  includes x, width, y, height.
		/// </summary>
		/// <param name="list">Sequence of <see cref="SOLNOZO.PixelRect"/>'s.</param>
		/// <returns>Min and max result of <see cref="SOLNOZO.PixelRect"/>'s.</returns>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static PixelRect GetEnclosingBounds(this IEnumerable<PixelRect> list)
		{
			// As in GetBounds, the seeds are Int16 limits. An empty sequence returns a rectangle
			// built from these seeds unchanged.
			int xMin = Int16.MaxValue;
			int yMin = Int16.MaxValue;
			int widthMax = Int16.MinValue;
			int heightMax = Int16.MinValue;

			foreach (PixelRect r in list)
			{
				if (r.hw9() < xMin) xMin = r.hw9();

				if (r.Qwx() < yMin) yMin = r.Qwx();

				if (r.iwZ() > widthMax) widthMax = r.iwZ();

				if (r.rwr() > heightMax) heightMax = r.rwr();
			}

			return PixelRect.rwQ(xMin, yMin, widthMax, heightMax);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static QMT Intersect(QMT a, QMT b) => QMT.gFt(a, b);
	}
}
