using Eto.Forms;
using LanraVia.Db;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelviVo.UI.Xplorer
{
	public static partial class PresenterExtensions
	{
		/// <summary>
		/// A text column bound to the named property, with its header, sort key and alignment;
		/// sortable unless told otherwise.
		/// </summary>
		public static GridColumn hRi(string name, string header, string sortColumn, TextAlignment align, bool sortable = true)
		{
			return new PresenterGridColumn
			{
				DataCell = new TextBoxCell(name) { TextAlignment = align, VerticalAlignment = VerticalAlignment.Center },
				HeaderText = header,
				SortColumn = sortColumn,
				Sortable = sortable,
			};
		}

		/// <summary>A column of the named date property, shown as a short date.</summary>
		public static GridColumn mRV(string name, string header, string sortColumn)
		{
			return new PresenterGridColumn
			{
				DataCell = new TextBoxCell { Binding = Binding.Property<DateTime>(name).Convert(d => d.ToShortDateString()) },
				HeaderText = header,
				SortColumn = sortColumn,
			};
		}

		public class PresenterGridColumn : GridColumn
		{
			private ColumnSortOrder _sortOrder = ColumnSortOrder.None;
			private string _headerText = String.Empty;


			public PresenterGridColumn()
			{
				this.Sortable = true;
				this.Editable = false;
			}


			private void ApplySortOrder(ColumnSortOrder sortOrder)
			{
				// The undecorated header is captured on the first call only, so later calls
				// replace the order marker instead of appending another one.
				if (this._headerText == string.Empty)
					_headerText = HeaderText;

				_sortOrder = sortOrder;

				if (_sortOrder == ColumnSortOrder.Ascending)
					HeaderText = _headerText + GetResourceString(223410);
				else if (_sortOrder == ColumnSortOrder.Descending)
					HeaderText = _headerText + GetResourceString(223420);
				else
					HeaderText = _headerText;
			}


			/// <summary>
			/// Cycles None → Ascending → Descending → Ascending. Clicking never returns to None;
			/// only ResetSortOrder clears the order and the marker.
			/// </summary>
			public void CycleSortOrder()
			{
				if (_sortOrder == ColumnSortOrder.None)
				{
					ApplySortOrder(ColumnSortOrder.Ascending);
					return;
				}

				if (_sortOrder == ColumnSortOrder.Ascending)
				{
					ApplySortOrder(ColumnSortOrder.Descending);
					return;
				}

				if (_sortOrder == ColumnSortOrder.Descending)
				{
					ApplySortOrder(ColumnSortOrder.Ascending);
					return;
				}
			}

			public void ResetSortOrder()
			{
				ApplySortOrder(ColumnSortOrder.None);
			}

			public void SetAscendingOrder()
			{
				ApplySortOrder(ColumnSortOrder.Ascending);
			}

			public string SortColumn { get; set; }

			/// <summary>The unit the column's values are given in.</summary>
			public string UnitName { get; set; }

			public bool SqlCollateNocase { get; set; } = false;

			public string BuildSortLabel()
			{
				string sqlSortFormat;

				if (string.IsNullOrEmpty(SortColumn))
					return string.Empty;


				// Dotted paths give no database sort clause; SortItems still sorts them in memory
				// through GetNestedPropertyValue.
				if (SortColumn.Contains("."))
					return "";

				if (SqlCollateNocase)
					sqlSortFormat = GetResourceString(223430);
				else
					sqlSortFormat = GetResourceString(223498);

				// With no sort order set, this returns an empty string, so no clause is added.
				if (_sortOrder == ColumnSortOrder.Ascending)
					return String.Format(sqlSortFormat, SortColumn.Replace(GetResourceString(12044), GetResourceString(223538)), GetResourceString(223552));
				else if (_sortOrder == ColumnSortOrder.Descending)
					return String.Format(sqlSortFormat, SortColumn.Replace(GetResourceString(12044), GetResourceString(223562)), GetResourceString(223578));
				else
					return string.Empty;
			}

			/// <summary>
			/// Sorts an IEnumerable list according to assigned SortColumn and the sort order of this column
			/// </summary>
			/// <typeparam name="T">A Type</typeparam>
			/// <param name="sourceList">The source list</param>
			/// <returns>A sorted list</returns>
			public IEnumerable<T> SortItems<T>(IEnumerable<T> sourceList)
			{
				try
				{
					if (string.IsNullOrEmpty(SortColumn))
						return sourceList;


					// OrderBy is deferred, so GetSortValue runs when the caller enumerates the
					// result, outside this try block.
					if (_sortOrder == ColumnSortOrder.Ascending)
						return sourceList.OrderBy(item => GetSortValue(item, SortColumn));
					else if (_sortOrder == ColumnSortOrder.Descending)
						return sourceList.OrderByDescending(item => GetSortValue(item, SortColumn));
					else
						return sourceList;
				}
				catch(Exception ex)
				{
				}

				return sourceList;
			}


			/// <summary>
			/// Gets the value of the given column expression from the source object.
			/// </summary>
			/// <param name="itemObject">The source object</param>
			/// <param name="columnExpression">A property name, e.g "Name" or "Owner.Name.FirstName"</param>
			/// <returns>The property value</returns>
			private object GetSortValue(object itemObject, string columnExpression)
			{
				// if smth like a.name.first
				if (columnExpression.Contains("."))
				{
					return GetNestedPropertyValue(itemObject, columnExpression);
				}

				// Get the property
				System.Reflection.PropertyInfo prop = itemObject.GetType().GetProperty(columnExpression);

				// get the value, if the property exists
				object value = prop == null ? null : prop.GetValue(itemObject, null);

				// Only a top-level property named exactly "Date" is handled here. A null value
				// becomes DateTime.MinValue, so it sorts before every real date when ascending.
				if (value == null && columnExpression == "Date")
				{
					DateTime date = new DateTime();
					return date;
				}

				return value;
			}

			/// <summary>
			/// Utility method to get the sub property from a type e.g "Owner.Name.FirstName"
			/// </summary>
			/// <param name="src">The src object</param>
			/// <param name="propName">The property as you have seen as you write a LINQ query</param>
			/// <returns></returns>
			private object GetNestedPropertyValue(object src, string propName)
			{
				// name.first will break up into an array of "name", and "first"
				string[] nameParts = propName.Split('.');

				for (int i = 0; i < nameParts.Length; i++)
				{
					// A null link anywhere along the path makes the whole value null, e.g.
					// "Owner.Name" when Owner is null.
					if (src == null)
						return null;

					// get the first property
					string namePart = nameParts[i];

					// go to the next sub property e.g. name
					System.Reflection.PropertyInfo prop = src.GetType().GetProperty(namePart);

					// validate its not null
					if (prop == null)
					{
						// An unknown property name also yields null rather than throwing.
						return null;
					}
					else
					{
						// get the value
						src = prop.GetValue(src, null);
					}
				}
				return src;
			}

			private static string GetResourceString(int id)
			{
				return (string)global::Imaging.StringResources.aJl2(id);
			}
		}
	}
}
