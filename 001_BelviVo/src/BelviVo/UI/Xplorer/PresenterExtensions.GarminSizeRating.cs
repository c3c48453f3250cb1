/*
 * Builds the Eto.Forms grid columns that show values of a row's IGridItemMark. Each static getter
 * creates a new PresenterGridColumn, sets a localized header and attaches a TextBoxCell. The cell
 * is bound to a value read by a LINQ expression tree of the form m => (m.Mark as
 * SomeType).Property, so the row parameter m flows through the cast into the property. The value
 * is then turned into text, either by calling ToString inside the tree or through Binding.Convert.
 * Where it is set, SortColumn holds the name of that same property. Nothing is cached, so every
 * access returns a new column object.
 */
using System;
using System.Linq.Expressions;
using System.Text;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Geo;
using Eto.Forms;
using LanraVia.Localization;

namespace BelviVo.UI.Xplorer
{
    public static partial class PresenterExtensions
    {

		public static GridColumn GarminTrackExtCaloriesColumn
		{
			get
			{
				var pc = new PresenterGridColumn();
				pc.HeaderText = LanraVia.Localization.AppResources.ContextListCalories;
				ParameterExpression pe1 = Expression.Parameter(typeof(IGridItemMark), "m");
				// The TypeAs node yields null when the mark is not a Track, so this column expects
				// rows whose Mark is a Track.
				MemberExpression meCalories = Expression.Property(Expression.TypeAs(Expression.Property(pe1, "Mark"), typeof(Track)), "Calories");
				// The parameterless int.ToString is called inside the expression tree, so the
				// binding yields a string directly with no Convert step. Expression.Call requires
				// Calories to be typed exactly int; any other type makes building the tree throw
				// ArgumentException.
				var exMethInfo = typeof(int).GetMethod("ToString", new Type[] { });
				MethodCallExpression callNullable = Expression.Call(meCalories, exMethInfo);
				var ibCaloriesString = Binding.Property<IGridItemMark, string>(Expression.Lambda<Func<IGridItemMark, string>>(callNullable, pe1));

				var tbcCaloriesString = new TextBoxCell();
				tbcCaloriesString.Binding = ibCaloriesString;
				tbcCaloriesString.TextAlignment = TextAlignment.Right;
				tbcCaloriesString.VerticalAlignment = VerticalAlignment.Stretch;
				pc.DataCell = tbcCaloriesString;

				// The sort key is the same Track property name that the tree reads, so sorting and
				// display refer to one value.
				pc.SortColumn = "Calories";
				return pc;
			}
		}

		/// <summary>
		/// Same pattern as the calories column, applied to Track.AvgCadence. It again needs an
		/// int-typed property for the in-tree ToString call.
		/// </summary>
		public static GridColumn GarminTrackExtAvgCadenceColumn
		{
			get
			{
				var pc = new PresenterGridColumn();
				pc.HeaderText = LanraVia.Localization.AppResources.ContextListAvgCadence;
				ParameterExpression pe1 = Expression.Parameter(typeof(IGridItemMark), "m");
				MemberExpression meCadence = Expression.Property(Expression.TypeAs(Expression.Property(pe1, "Mark"), typeof(Track)), "AvgCadence");
				var exMethInfo = typeof(int).GetMethod("ToString", new Type[] { });
				MethodCallExpression callNullable = Expression.Call(meCadence, exMethInfo);
				var ibCaloriesString = Binding.Property<IGridItemMark, string>(Expression.Lambda<Func<IGridItemMark, string>>(callNullable, pe1));

				var tbcCaloriesString = new TextBoxCell();
				tbcCaloriesString.Binding = ibCaloriesString;
				tbcCaloriesString.TextAlignment = TextAlignment.Right;
				tbcCaloriesString.VerticalAlignment = VerticalAlignment.Stretch;
				pc.DataCell = tbcCaloriesString;

				pc.SortColumn = "AvgCadence";

				return pc;
			}
		}

		public static GridColumn GarminTrackExtAscentMetersColumn
		{
			get
			{
				var pc = new PresenterGridColumn();
				pc.HeaderText = LanraVia.Localization.AppResources.ContextListAscentMeters;

				var tbcCaloriesString = new TextBoxCell();

				ParameterExpression pe1 = Expression.Parameter(typeof(IGridItemMark), "m");
				// Both members are resolved through reflection: the Mark getter by its accessor
				// name, and get_AscentMeters with Public, NonPublic and Instance flags and an
				// empty parameter list. This finds the AscentMeters getter even when it is not
				// public. Expression.Property accepts a getter MethodInfo in place of a property
				// name.
				MemberExpression meCaloriesValue = Expression.Property(Expression.TypeAs(Expression.Property(pe1, typeof(IGridItemMark).GetMethod("get_Mark")), typeof(Track)), typeof(Track).GetMethod("get_AscentMeters", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new System.Type[0], null));
				// The tree returns the int itself, and the one-way Convert turns it into text, so
				// there is no back conversion for edited cell text.
				var ibCaloriesString = Binding.Property<IGridItemMark, int>(Expression.Lambda<Func<IGridItemMark, int>>(meCaloriesValue, pe1))
					.Convert(i => i.ToString());
				tbcCaloriesString.Binding = ibCaloriesString;
				tbcCaloriesString.TextAlignment = TextAlignment.Right;
				tbcCaloriesString.VerticalAlignment = VerticalAlignment.Stretch;

				pc.DataCell = tbcCaloriesString;

				pc.SortColumn = "AscentMeters";
				return pc;
			}
		}

		public static GridColumn GarminTrackExtDescentMetersColumn
		{
			get
			{
				var pc = new PresenterGridColumn();
				pc.HeaderText = LanraVia.Localization.AppResources.ContextListDescentMeters;

				var tbcCaloriesString = new TextBoxCell();

				ParameterExpression pe1 = Expression.Parameter(typeof(IGridItemMark), "m");
				// Mirrors the ascent column with get_DescentMeters. If reflection finds no such
				// getter, GetMethod returns null and Expression.Property throws when the column is
				// built.
				MemberExpression meCaloriesValue = Expression.Property(Expression.TypeAs(Expression.Property(pe1, typeof(IGridItemMark).GetMethod("get_Mark")), typeof(Track)), typeof(Track).GetMethod("get_DescentMeters", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new System.Type[0], null));
				var ibCaloriesString = Binding.Property<IGridItemMark, int>(Expression.Lambda<Func<IGridItemMark, int>>(meCaloriesValue, pe1))
					.Convert(i => i.ToString());
				tbcCaloriesString.Binding = ibCaloriesString;
				tbcCaloriesString.TextAlignment = TextAlignment.Right;
				tbcCaloriesString.VerticalAlignment = VerticalAlignment.Stretch;

				pc.DataCell = tbcCaloriesString;

				pc.SortColumn = "DescentMeters";
				return pc;
			}
		}

    	public static GridColumn CourseColumn
		{
			get
			{
				var pc = new PresenterGridColumn();
				pc.HeaderText = AppResources.ParameterCourse;

				var tbcMarkType = new TextBoxCell();


				ParameterExpression pe1 = Expression.Parameter(typeof(IGridItemMark), "m");
				// Course is read through the IMarkPoint interface, so any mark implementing it can
				// fill this cell, not only tracks.
				MemberExpression meCourse = Expression.Property(Expression.TypeAs(Expression.Property(pe1, "Mark"), typeof(IMarkPoint)), "Course");
				var ibCourseDouble = Binding.Property<IGridItemMark, double>(Expression.Lambda<Func<IGridItemMark, double>>(meCourse, pe1));
				// The conversion runs both ways: display uses double.ToString, and text coming
				// back from the cell goes through double.Parse. Both follow the current culture,
				// and Parse throws FormatException on text that is not a number.
				var ibCourseString = ibCourseDouble.Convert(d => d.ToString(), s => double.Parse(s));

				tbcMarkType.Binding = ibCourseString;
				tbcMarkType.TextAlignment = TextAlignment.Right;
				tbcMarkType.VerticalAlignment = VerticalAlignment.Stretch;

				pc.DataCell = tbcMarkType;
				pc.SortColumn = "";
				return pc;
			}
		}


		public static GridColumn TotalDistColumn
		{
			get
			{
				var pc = new PresenterGridColumn();
				pc.HeaderText = AppResources.NaviDistance;

				var tbcMarkType = new TextBoxCell();

				ParameterExpression pe1 = Expression.Parameter(typeof(IGridItemMark), "m");
				// TotalMeters is shown as the plain double text in the current culture's number
				// format; this getter assigns no SortColumn.
				MemberExpression meTotalMeters = Expression.Property(Expression.TypeAs(Expression.Property(pe1, "Mark"), typeof(IMarkPoint)), "TotalMeters");
				var ibTotalMetersString = Binding.Property<IGridItemMark, double>(Expression.Lambda<Func<IGridItemMark, double>>(meTotalMeters, pe1))
					.Convert(n => n.ToString());

				tbcMarkType.Binding = ibTotalMetersString;
				tbcMarkType.TextAlignment = TextAlignment.Right;
				tbcMarkType.VerticalAlignment = VerticalAlignment.Stretch;

				pc.DataCell = tbcMarkType;
				return pc;
			}
		}


		public static GridColumn TotalTimeColumn
		{
			get
			{
				var pc = new PresenterGridColumn();
				pc.HeaderText = AppResources.TableHeaderTotalTime;

				var tbcMarkType = new TextBoxCell();

				ParameterExpression pe1 = Expression.Parameter(typeof(IGridItemMark), "m");
				MemberExpression me4 = Expression.Property(Expression.TypeAs(Expression.Property(pe1, "Mark"), typeof(IMarkPoint)), "TotalSeconds");
				// The seconds value is formatted by TimeExtension.FormatTimeHMS rather than by
				// ToString, and like the distance column no sort key is given.
				var ibDouble = Binding.Property<IGridItemMark, double>(Expression.Lambda<Func<IGridItemMark, double>>(me4, pe1))
					.Convert(d => TimeExtension.FormatTimeHMS(d));

				tbcMarkType.Binding = ibDouble;

				tbcMarkType.TextAlignment = TextAlignment.Right;
				tbcMarkType.VerticalAlignment = VerticalAlignment.Stretch;

				pc.DataCell = tbcMarkType;
				return pc;
			}
		}

		public static GridColumn FilePropertiesSizeBytesColumn
		{
			get
			{
				var pc = new PresenterGridColumn();
				pc.HeaderText = AppResources.TableHeaderTotalTime;

				var tbcSize = new TextBoxCell();

				ParameterExpression pe1 = Expression.Parameter(typeof(IGridItemMark), "m");
				// Two property hops follow the cast: Mark as IMarkFileProperties, then its
				// Properties object, then SizeBytes read as a long.
				var me4 = Expression.Property(Expression.Property(Expression.TypeAs(Expression.Property(pe1, "Mark"), typeof(IMarkFileProperties)), "Properties"), "SizeBytes");
				var ibLong = Binding.Property<IGridItemMark, long>(Expression.Lambda<Func<IGridItemMark, long>>(me4, pe1))
					.Convert(n => n.ToString());

				tbcSize.Binding = ibLong;

				tbcSize.TextAlignment = TextAlignment.Right;
				tbcSize.VerticalAlignment = VerticalAlignment.Stretch;

				pc.SortColumn = "SizeBytes";
				pc.DataCell = tbcSize;
				return pc;
			}
		}

		public static GridColumn SizeBytesColumn
		{
			get
			{
				var pc = new PresenterGridColumn();
				pc.HeaderText = AppResources.TableHeaderTotalTime;

				var tbcSize = new TextBoxCell();

				ParameterExpression pe1 = Expression.Parameter(typeof(IGridItemMark), "m");
				// Here the mark is cast to Photo and SizeBytes is read directly from it. Both size
				// columns share the sort key SizeBytes but differ in the type they cast to.
				var me4 = Expression.Property(Expression.TypeAs(Expression.Property(pe1, "Mark"), typeof(Photo)), "SizeBytes");
				var ibLong = Binding.Property<IGridItemMark, long>(Expression.Lambda<Func<IGridItemMark, long>>(me4, pe1))
					.Convert(n => n.ToString());

				tbcSize.Binding = ibLong;

				tbcSize.TextAlignment = TextAlignment.Right;
				tbcSize.VerticalAlignment = VerticalAlignment.Stretch;

				pc.SortColumn = "SizeBytes";
				pc.DataCell = tbcSize;
				return pc;
			}
		}

		public static GridColumn ConstraintLevelOverallColumn
		{
			get
			{
				var pc = new PresenterGridColumn();
				pc.HeaderText = AppResources.TableHeaderConstraintLevelOverall;

				var tbcSize = new TextBoxCell();

				ParameterExpression pe1 = Expression.Parameter(typeof(IGridItemMark), "m");
				// The value comes from the mark viewed as ITimeTaggedPoint and must be an int to
				// match the Func<IGridItemMark, int> lambda.
				var me4 = Expression.Property(Expression.TypeAs(Expression.Property(pe1, "Mark"), typeof(ITimeTaggedPoint)), "SignificanceOverallConstrainZeroToFive");
				var ibInt = Binding.Property<IGridItemMark, int>(Expression.Lambda<Func<IGridItemMark, int>>(me4, pe1));

				tbcSize.Binding = ibInt.Convert(i => i.ToString());

				// This cell is centered vertically, while the other columns stretch vertically.
				tbcSize.TextAlignment = TextAlignment.Center;
				tbcSize.VerticalAlignment = VerticalAlignment.Center;

				// trick to let presenter know which IGridItemMark property to use for sorting
				pc.SortColumn = "SignificanceOverallConstrainZeroToFive";

				pc.DataCell = tbcSize;
				return pc;
			}
		}


		public static GridColumn RatingColumn
		{
			get
			{
				var pc = new PresenterGridColumn();
				pc.HeaderText = LanraVia.Localization.AppResources.ContextListRating;

				var tbcRating = new TextBoxCell();

				ParameterExpression pe1 = Expression.Parameter(typeof(IGridItemMark), "m");
				// No TypeAs here: Rating is resolved by name on the declared type of the Mark
				// property. If that type has no Rating member, Expression.Property throws
				// ArgumentException while the column is built.
				var me4 = Expression.Property(Expression.Property(pe1, "Mark"), "Rating");
				var ibInt = Binding.Property<IGridItemMark, int>(Expression.Lambda<Func<IGridItemMark, int>>(me4, pe1));
				var ibString = ibInt.Convert(n => n.ToString());

				tbcRating.Binding = ibString;
				tbcRating.TextAlignment = TextAlignment.Center;
				tbcRating.VerticalAlignment = VerticalAlignment.Stretch;

				// trick to let presenter know which IGridItemMark property to use for sorting
				pc.SortColumn = "Rating";
				pc.DataCell = tbcRating;
				return pc;
			}
		}

		public static GridColumn CoordinateColumn
		{
			get
			{
				var pc = new PresenterGridColumn();
				pc.HeaderText = AppResources.DataLocationQvxCoordinate;

				var tbcCoordinateString = new TextBoxCell();

				ParameterExpression pe1 = Expression.Parameter(typeof(IGridItemMark), "m");
				var me4 = Expression.Property(Expression.TypeAs(Expression.Property(pe1, "Mark"), typeof(IMarkPoint)), "Coordinate");

				// The Coordinate value is bound as its own type and only turned into text by its
				// ToString in the following Convert.
				var ibCoordinate = Binding.Property<IGridItemMark, Coordinate>(Expression.Lambda<Func<IGridItemMark, Coordinate>>(me4, pe1));

				tbcCoordinateString.Binding = ibCoordinate.Convert(c => c.ToString());

				tbcCoordinateString.TextAlignment = TextAlignment.Center;
				tbcCoordinateString.VerticalAlignment = VerticalAlignment.Stretch;
				pc.DataCell = tbcCoordinateString;
				// The sort key is set explicitly to an empty string, as in the course column,
				// instead of being left unassigned as in the distance and time columns.
				pc.SortColumn = "";
				return pc;
			}
		}



	}
}
