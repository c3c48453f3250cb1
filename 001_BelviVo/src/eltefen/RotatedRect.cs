/*
 * Models a rectangle by its center, size and rotation angle. Fus rotates the four corners about
 * the center through GOz.B3D, and wuB turns their extreme coordinates into an axis-aligned TGB.
 * The default value iuA serves as an empty marker that juW tests, and equality compares all three
 * fields.
 */
using System;
using System.Linq;

namespace eltefen
{
	public struct RotatedRect
	{


		public static readonly RotatedRect iuA = new RotatedRect();

		public MGf nuz;

		public HGE h4E;

		public float d4D;

		public RotatedRect(
		MGf center,
		HGE dimension,
		float angle
		)
		{
			nuz = new MGf(center.X, center.Y);
			h4E = dimension;
			d4D = angle;

		}


		public bool juW()
		{
			return Equals(iuA);
		}


		public TGB wuB()
		{
			MGf[] corners = Fus();

			float west = corners.Min(x => x.X);
			float east = corners.Max(x => x.X);
			float south = corners.Min(x => x.Y);
			float north = corners.Max(x => x.Y);


			// TGB is built from the lowest x and y plus width and height, and neither can be
			// negative because each max is at least its min.
			return new TGB(
				west,
				south,
				east - west,
				north - south
				);
		}

		public MGf[] Fus()
		{
			MGf center = nuz;
			float angle = d4D;

			// Each corner is shifted so the center sits at the origin, rotated, and shifted back,
			// so the rotation pivots on nuz.
			return Corners().Select(
				c =>
				new MGf(
					c.X - center.X,
					c.Y - center.Y
					)
				).Select(
					c =>
					GOz.B3D(c, angle)
				).Select(
					c =>
					new MGf(
						c.X + center.X,
						c.Y + center.Y
						)
				).ToArray();
		}

		private MGf[] Corners()
		{
			float hwid = h4E.Width / 2f;
			float hhgt = h4E.t1V() / 2f;

			// corners around the center
			MGf[] rc =
				new MGf[4] {
					new MGf(
					nuz.X - hwid,
					nuz.Y - hhgt
					),
					new MGf(
					nuz.X + hwid,
					nuz.Y - hhgt
					),
					new MGf(
					nuz.X + hwid,
					nuz.Y + hhgt
					),
					new MGf(
					nuz.X - hwid,
					nuz.Y + hhgt
					)
				};

			return rc;
		}



		public static implicit operator RotatedRect(dGN value)
		{
			// A dGN is converted to TGB first, so it yields the same zero-angle rectangle as its
			// TGB form.
			return new RotatedRect((TGB) value, 0.0f);
		}

		public static implicit operator RotatedRect(TGB value)
		{
			return new RotatedRect(
				value,
				0.0f
				);
		}

		/// <summary>
		/// Equality compares center, size and angle.
		/// </summary>
		public override bool Equals(
			object obj
			)
		{
			if (!(obj is RotatedRect))
			{
				return false;
			}
			else
			{
				RotatedRect other = (RotatedRect) obj;
				if (!other.nuz.Equals(nuz)) { return false; } else { ; }
				return other.d4D.Equals(d4D) && other.h4E.Equals(h4E);
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}


}
