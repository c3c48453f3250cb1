/*
 * Builds the columns that list and tree grid views show for presenter items, and collects the
 * items that a tree grid holds. Each column property returns a new PresenterGridColumn on every
 * read, with its data cell bound to a row property by name or by a conversion lambda. Its header
 * text comes from AppResources or the string table. Where a column can be sorted, the SortColumn
 * string is what SqlColumnName later reports and what ContainsColumn compares. The object-typed
 * helpers near the end cast their arguments to the Eto or presenter types and set a single
 * property, and the column builders above call several of them.
 */
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Maps.Projection;

namespace BelviVo.UI.Xplorer
{
    public static partial class PresenterExtensions
    {

        /// <summary>
        /// A new column is built on each read, so two grids never share a column instance. The cell
        /// text comes from the row property named by a string resource. It is right-aligned and
        /// vertically centred, and it sorts by another resource string.
        /// </summary>
        static public GridColumn LinksCountColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();

                // DataCell is typed as the base Cell, so the TextBoxCell cast on the next line is
                // needed to set its vertical alignment.
                result.DataCell = new TextBoxCell(Imaging.StringResources.GetString(41478)) { TextAlignment = TextAlignment.Right };
                ((TextBoxCell)result.DataCell).VerticalAlignment = Eto.Forms.VerticalAlignment.Center;

                result.HeaderText = (string)GetLinksLabel();
                result.SortColumn = Imaging.StringResources.GetString(41514);

                return result;
            }
        }

        /// <summary>
        /// The header joins three strings: the date label, a separator string from resource 588,
        /// and the time label. ConcatStrings passes them to string.Concat, which treats a null
        /// piece as empty.
        /// </summary>
        static public GridColumn DatetimeLocalColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();

                result.DataCell = new TextBoxCell(Imaging.StringResources.GetString(41540)) { TextAlignment = TextAlignment.Right };
                ((TextBoxCell)result.DataCell).VerticalAlignment = Eto.Forms.VerticalAlignment.Center;

                result.HeaderText = (string)ConcatStrings(GetParameterDateLabel(), Imaging.StringResources.GetString(588), GetParameterTimeLabel());
                result.SortColumn = Imaging.StringResources.GetString(41580);
                return result;
            }
        }

        /// <summary>
        /// The cell converts the row's Mark instead of naming a property. A null Mark gives an
        /// empty string. A Mark whose UTC midpoint is null gives null through the ?. chain.
        /// Otherwise the midpoint is moved to local time and formatted with
        /// RecordsFormat.ShortDatetimePattern.
        /// </summary>
        static public GridColumn ShortDatetimeColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {

                PresenterGridColumn result = new PresenterGridColumn();

                result.DataCell = new TextBoxCell() { Binding = Binding.Property<ListPresenterGridItem, IMark>(x => x.Mark).Convert(item => (item != null ? (item.GetUTCMidPoint()?.ToThisPCTime().ToString(RecordsFormat.ShortDatetimePattern)) : "")), VerticalAlignment = Eto.Forms.VerticalAlignment.Center };

                // The sort key is the same resource string as in DatetimeLocalColumn and
                // TimeofdayColumn, so all three order rows by the same database column.
                result.SortColumn = Imaging.StringResources.GetString(41580);
                result.HeaderText = (string)GetParameterTimeLabel();
                return result;
            }
        }

        /// <summary>
        /// This works like ShortDatetimeColumn, except that only the TimeOfDay part of the local
        /// midpoint is formatted, with RecordsFormat.TimePattern.
        /// </summary>
        static public GridColumn TimeofdayColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {

                PresenterGridColumn result = new PresenterGridColumn();

                result.DataCell = new TextBoxCell() { Binding = Binding.Property<ListPresenterGridItem, IMark>(x => x.Mark).Convert(item => (item != null ? (item.GetUTCMidPoint()?.ToThisPCTime().TimeOfDay.ToString(RecordsFormat.TimePattern)) : "")), VerticalAlignment = Eto.Forms.VerticalAlignment.Center };

                result.SortColumn = Imaging.StringResources.GetString(41580);
                result.HeaderText = (string)GetParameterTimeLabel();
                return result;
            }
        }

        /// <summary>
        /// The same resource string names both the bound row property and the sort column.
        /// </summary>
        static public GridColumn DateDeletedColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();

                result.DataCell = new TextBoxCell(Imaging.StringResources.GetString(41600)) { TextAlignment = TextAlignment.Right };
                ((TextBoxCell)result.DataCell).VerticalAlignment = Eto.Forms.VerticalAlignment.Center;

                result.HeaderText = (string)GetDeletedAtLabel();
                result.SortColumn = Imaging.StringResources.GetString(41600);
                return result;
            }
        }

        /// <summary>
        /// The cell reads the same row property as DateDeletedColumn but sorts by a different
        /// resource string. Its header comes from GetModifiedLabel.
        /// </summary>
        static public GridColumn ModifiedColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();

                result.DataCell = new TextBoxCell(Imaging.StringResources.GetString(41600)) { TextAlignment = TextAlignment.Right };
                ((TextBoxCell)result.DataCell).VerticalAlignment = Eto.Forms.VerticalAlignment.Center;

                result.HeaderText = (string)GetModifiedLabel();
                result.SortColumn = Imaging.StringResources.GetString(41630);
                return result;
            }
        }


        static public GridColumn RecordCreatedColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();

                result.DataCell = new TextBoxCell(Imaging.StringResources.GetString(41650)) { TextAlignment = TextAlignment.Right };
                ((TextBoxCell)result.DataCell).VerticalAlignment = Eto.Forms.VerticalAlignment.Center;

                result.HeaderText = (string)GetRecordCreatedLabel();
                result.SortColumn = Imaging.StringResources.GetString(16626);
                return result;
            }
        }


        /// <summary>
        /// The binding casts Mark to MapItem and shows its Calibration through ToString, so a null
        /// calibration gives a null cell text. This column sets an ID and no SortColumn.
        /// </summary>
        static public GridColumn CalibrationColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();
                result.DataCell = new TextBoxCell() { Binding = Binding.Property<ListPresenterGridItem, CalibrationInfo>(x => (x.Mark as MapItem).Calibration).Convert(cali => cali?.ToString()), VerticalAlignment = Eto.Forms.VerticalAlignment.Center };

                result.HeaderText = AppResources.CaliText;
                result.ID= Imaging.StringResources.GetString(41678);

                return result;
            }
        }



        /// <summary>
        /// This column is centred and shows the row's MapPos when Mark is a ProjectItem. The
        /// as-cast turns any other Mark into null, and the ?. then gives null text. It is
        /// identified by ID, not by sort column.
        /// </summary>
        static public GridColumn ProjItemMapPosColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();

                result.HeaderText = AppResources.MapPageTitle + Imaging.StringResources.GetString(41704); //mappos column within map page


                result.DataCell = new TextBoxCell() { Binding = Binding.Property<ListPresenterGridItem, ProjectItem>(x => x.Mark as ProjectItem).Convert(proj => proj?.MapPos.ToString()), VerticalAlignment = Eto.Forms.VerticalAlignment.Center, TextAlignment = TextAlignment.Center };

                result.ID = Imaging.StringResources.GetString(41716);

                return result;
            }

        }


        /// <summary>
        /// This is a plain text column with no explicit alignment. The same resource string serves
        /// as both header and sort column.
        /// </summary>
        static public GridColumn UrlColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PresenterGridColumn result = new PresenterGridColumn();


                result.DataCell = new TextBoxCell(Imaging.StringResources.GetString(41734)) { VerticalAlignment = Eto.Forms.VerticalAlignment.Center };
                result.ID = Imaging.StringResources.GetString(41754);
                result.HeaderText = Imaging.StringResources.GetString(36684);
                result.SortColumn = Imaging.StringResources.GetString(36684);


                return result;
            }
        }


        /// <summary>
        /// This check-box column is made read-only through SetColumnEditable(result, false).
        /// </summary>
        static public GridColumn FpColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {

                PresenterGridColumn result = new PresenterGridColumn() { DataCell = new CheckBoxCell(Imaging.StringResources.GetString(41770)) };

                result.HeaderText = Imaging.StringResources.GetString(41788);
                result.SortColumn = Imaging.StringResources.GetString(41796);
                SetColumnEditable(result, false);

                return result;
            }
        }


        /// <summary>
        /// Unlike FpColumn, this check-box column is left editable, and its Editable property is
        /// set directly.
        /// </summary>
        static public GridColumn GarminShpColumn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {

                PresenterGridColumn result = new PresenterGridColumn() { DataCell = new CheckBoxCell(Imaging.StringResources.GetString(41804)) };
                result.SortColumn = Imaging.StringResources.GetString(41856);
                result.HeaderText = Imaging.StringResources.GetString(41870);

                result.Editable = true;



                return result;
            }
        }


        /// <summary>
        /// The parameters are used differently from their names. headertext is the name of the
        /// bound row property and also the column ID. SortColumn becomes the header text. The
        /// visible flag sets Editable. The column is sortable only when sqlcolumnname is non-empty.
        /// For example, ("Size", label, null) gives a column that cannot be sorted, while ("Size",
        /// label, "size") sorts by "size".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public GridColumn CreateTextColumn(object headertext, object SortColumn, string sqlcolumnname = null, TextAlignment alignment = TextAlignment.Left, bool visible = false, int width = 0, bool wrap = false)
        {
            PresenterGridColumn gridcolumn = new PresenterGridColumn();


            var celltext = new TextBoxCell((string)headertext) { TextAlignment = alignment, VerticalAlignment = Eto.Forms.VerticalAlignment.Center};

            // Wrapping is handed to SetTextWrap, which leaves the cell unchanged whatever wrap is.
            SetTextWrap(celltext, wrap);

            gridcolumn.DataCell = celltext;

            gridcolumn.HeaderText = (string)SortColumn;
            gridcolumn.SortColumn = sqlcolumnname;
            gridcolumn.Sortable = !PresenterExtensions.IsNullOrEmptyString(sqlcolumnname);

            SetColumnEditable(gridcolumn, visible);
            gridcolumn.ID = (string)headertext;
            // A width of 0 leaves the column's default width in place. Any other value, including
            // a negative one, is assigned as given.
            if (width != 0)
                gridcolumn.Width = width;

            return gridcolumn;
        }



        /// <summary>
        /// headertext names a DateTime row property, and sortColumn is the header text. Each value
        /// is shown in local time with the default DateTime.ToString format. Sortable is not set
        /// here, so the column keeps its default even when sqlcolumnname is given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public GridColumn CreateDateColumn(object headertext, object sortColumn, string sqlcolumnname = null)
        {
            PresenterGridColumn gridcolumn = new PresenterGridColumn();
            gridcolumn.HeaderText = (string)sortColumn;
            gridcolumn.SortColumn = sqlcolumnname;

            gridcolumn.DataCell = new TextBoxCell() { Binding = Binding.Property<System.DateTime>((string)headertext).Convert(dt => dt.ToThisPCTime().ToString()), VerticalAlignment = Eto.Forms.VerticalAlignment.Center };

            return gridcolumn;
        }

        /// <summary>
        /// The three strings after the header are passed in order to the MultiTextCell constructor,
        /// and any argument that is not a string throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public Eto.Forms.GridColumn CreateMultiTextColumn(object hd, object binding, object imgbinding, object bindingForImageTrue)
        {
            PresenterGridColumn gc = new PresenterGridColumn();
            gc.DataCell = new MultiTextCell((string)binding, (string)imgbinding, (string)bindingForImageTrue);
            gc.HeaderText = (string)hd;
            return gc;

        }

        /// <summary>
        /// The cell shows each row's WebIcon. AutoSize is turned off so that the given width, 150
        /// by default, stays fixed. The widget style comes from a resource string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public Eto.Forms.GridColumn CreateImageColumn(object hd, int width = 150)
        {
            PresenterGridColumn result = new PresenterGridColumn();
            result.DataCell = new ImageViewCell() { Binding = Binding.Property<ListPresenterItem, Eto.Drawing.Image>(x => x.WebIcon) };
            result.Width = width;
            result.HeaderText = (string)hd;
            result.AutoSize = false;
            SetWidgetStyle(result, Imaging.StringResources.GetString(41884));
            return result;
        }


        /// <summary>
        /// This returns false for a null list. Columns are matched by SqlColumnName, which is null
        /// for any column that is not a PresenterGridColumn. So asking for a null name matches any
        /// such column, and any PresenterGridColumn without a sort column.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public bool ContainsColumn(this List<GridColumn> Columns, object SqlColumnName)
        {
            return Columns?.Find(column => column.SqlColumnName() == (string)SqlColumnName) != null;
        }

        /// <summary>
        /// A new placeholder tree item is built on each read: a FileItem named from a resource
        /// string and wrapped in a FileEx with both other arguments null.
        /// </summary>
        static public ListPresenterItem Unkown
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var h = new FileItem();
                SetFileItemName(h, Imaging.StringResources.GetString(41916));

                return new ListPresenterTreeItem(new FileEx(h, null, null));
            }

        }



        /// <summary>
        /// This walks the tree depth-first and adds each node before its children. For example, A
        /// with children B and C, where B has child D, is appended as A, B, D, C. A node whose
        /// Children is null ends that branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void AddItemTree(object a, List<ListPresenterItem> list)
        {
            list.Add((ListPresenterItem)a);
            if (((TreeGridItem)a).Children != null)
            {
                foreach (TreeGridItem ch in ((TreeGridItem)a).Children)
                    AddItemTree(ch, list);
            }
        }


        /// <summary>
        /// a must be a TreeGridView, or the cast throws. An empty or null DataStore gives an empty
        /// list. Otherwise every top-level item and all of its descendants are returned in display
        /// order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public List<ListPresenterItem> GetAllItems(this object a)
        {
            List<ListPresenterItem> result = new List<ListPresenterItem>();


            if (((TreeGridView)a).DataStore != null)
                for (int i = 0; i < ((TreeGridView)a).DataStore.Count; i++)
                {
                    AddItemTree(((TreeGridView)a).DataStore[i] as ListPresenterItem, result);

                }

            return result;
        }

        /// <summary>
        /// The setters from here on take object arguments and cast them to the expected Eto or
        /// presenter type. A wrong type throws InvalidCastException, and a null column or cell
        /// throws NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetImageCellAlignment(object cell, Eto.Forms.VerticalAlignment alignment)
        {
            ((ImageTextCell)cell).VerticalAlignment = alignment;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetDataCell(object column, object cell)
        {
            ((GridColumn)column).DataCell = (Cell)cell;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetNameLabel()
        {
            return AppResources.Name;
        }

        /// <summary>
        /// This resolves an id from the same string table that the column properties use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object ResolveString(int id)
        {
            return Imaging.StringResources.GetString(id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetSortColumn(object column, object sortcolumn)
        {
            ((PresenterGridColumn)column).SortColumn = (string)sortcolumn;
        }

        /// <summary>
        /// This only stores the flag on the column. How it affects sorting is handled wherever
        /// SqlCollateNocase is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetCollateNoCase(object column, bool nocase)
        {
            ((PresenterGridColumn)column).SqlCollateNocase = nocase;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetHeaderText(object column, object headertext)
        {
            ((GridColumn)column).HeaderText = (string)headertext;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetSymbolLabel()
        {
            return AppResources.Symbol;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetStylePageTitle()
        {
            return AppResources.StylePageTitle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetWidgetId(object widget, object id)
        {
            ((Eto.Widget)widget).ID = (string)id;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetTextPreviewLabel()
        {
            return AppResources.TextPreview;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetAutoSize(object column, bool autosize)
        {
            ((GridColumn)column).AutoSize = autosize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetTextCellVerticalAlignment(object cell, Eto.Forms.VerticalAlignment alignment)
        {
            ((TextBoxCell)cell).VerticalAlignment = alignment;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetSortable(object column, bool sortable)
        {
            ((GridColumn)column).Sortable = sortable;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetWidth(object column, int width)
        {
            ((GridColumn)column).Width = width;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetSummaryLabel()
        {
            return AppResources.TextSummary;
        }

        /// <summary>
        /// string.Concat turns each null argument into an empty string, so a missing label shortens
        /// the result instead of failing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object ConcatStrings(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object ConcatStrings(object first, object second, object third)
        {
            return string.Concat((string)first, (string)second, (string)third);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetTextAlignment(object cell, TextAlignment alignment)
        {
            ((TextBoxCell)cell).TextAlignment = alignment;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetParameterAltLabel()
        {
            return AppResources.ParameterAlt;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetLinksLabel()
        {
            return AppResources.Links;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetParameterDateLabel()
        {
            return AppResources.ParameterDate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetParameterTimeLabel()
        {
            return AppResources.ParameterTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetDeletedAtLabel()
        {
            return AppResources.TextDeletedAt;
        }

        /// <summary>
        /// The header of the column of the date a record was last changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetModifiedLabel()
        {
            return AppResources.ParameterDate;
        }

        /// <summary>
        /// Eto's text cells have no wrapping of their own; every column is built with wrap off.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetTextWrap(object cell, bool wrap)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetRecordCreatedLabel()
        {
            return AppResources.TextRecordCreated;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetMapScaleLabel()
        {
            return AppResources.MapScale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetTextLengthLabel()
        {
            return AppResources.TextLength;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetTextDurationLabel()
        {
            return AppResources.TextDuration;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetTextDbLabel()
        {
            return AppResources.TextDbDb;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetColumnEditable(object column, bool editable)
        {
            ((GridColumn)column).Editable = editable;
        }

        /// <summary>
        /// The argument is cast to string first, so a non-string throws. Both null and "" return
        /// true, which makes CreateTextColumn treat either as no sort column.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool IsNullOrEmptyString(object text)
        {
            return string.IsNullOrEmpty((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetWidgetStyle(object widget, object style)
        {
            ((Eto.Widget)widget).Style = (string)style;
        }

        /// <summary>
        /// The placeholder item in Unkown gets its name through this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetFileItemName(object fileitem, object name)
        {
            ((FileItem)fileitem).Name = (string)name;
        }

        /// <summary>
        /// The database column a column sorts by; null for a column that is no PresenterGridColumn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static public string SqlColumnName(this GridColumn column)
        {
            return (column as PresenterGridColumn)?.SortColumn;
        }
    }
}
