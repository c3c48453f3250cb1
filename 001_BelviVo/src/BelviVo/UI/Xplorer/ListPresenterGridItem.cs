/*
 * Wraps a mark as an Eto grid row. For project items, the constructor resolves the linked database
 * through the app's database factory and copies its name and database name into the mark. The icon
 * properties then choose an image from the linked database, the mark's standard-database status,
 * or the mark's type.
 */
using Eto.Forms;
using LanraVia.Db;
using Eto.Drawing;

namespace BelviVo.UI.Xplorer
{
	public class ListPresenterGridItem : GridItem, IGridItemMark
	{
		public ListPresenterGridItem(IMark mark)
		{
			Mark = mark;
			// Only ProjectItem marks are resolved; other marks keep their fields unchanged.
			if (mark is ProjectItem)
			{
				var uid = UID.Create((mark as ProjectItem).RelativeUid, QvxApp.DatabaseFactory);
				Original = QvxApp.DatabaseFactory.CreateFromUid(uid, out _);
				// If the linked database cannot be created, Original stays null, so Name keeps the
				// item's own value and Icon falls through to the item's own image.
				if (Original != null)
					Mark.Name = Original.Mark.Name;
				Mark.Info = DbHelper.GetDatabaseName(Original, true);
				// The mark's previous Summary is replaced by its Source for project items.
				Mark.Summary = Mark.Source;
			}
		}

		public string NameTest => (string)Mark.Name;

		private IMark _mark;
		public IMark Mark
		{
			get { return _mark; }
			private set { _mark = value; }
		}
		
		public IMarkEx Original;

		internal int IndexOf
		{
			get { return _indexOf; }
			set { _indexOf = value; }
		}

		private int _indexOf;

		/// <summary>
		/// The order is: overlay of the linked database first, then a closed-state cached image for
		/// standard databases, otherwise the generic item image.
		/// </summary>
		protected virtual Image Icon
		{
			get
			{
				if (Original != null)
				{
					return (Image)GridImages.GetOverlayImage(Original.Mark, "my icon");
				}
				
				if (DbExtensions.IsStandardDb(Mark))
				{
					return GridImages.GetCachedItemImage(DbItemState.Closed, Mark, "x icon");
				}

				return (Image)GridImages.GetItemImage(Mark);
			}
		}

		/// <summary>
		/// Route, Waypoint, RouteWaypoint, Track and DrawingEntity marks each get a size-16 bitmap
		/// from the style factory; any other mark gets null.
		/// </summary>
		protected virtual Image StyleIcon
		{
			get
			{
				if (Mark is Route)
				{
					return QvxApp.StyleFactory.GetBitmap(Mark as IMarkStyle, 16, "");
				}
				if (Mark is Waypoint)
				{
					return QvxApp.StyleFactory.GetBitmap(Mark as IMarkStyle, 16, "");
				}
				if (Mark is RouteWaypoint)
				{
					return QvxApp.StyleFactory.GetBitmap(Mark as IMarkStyle, 16, "");
				}
				if (Mark is Track)
				{
					return QvxApp.StyleFactory.GetBitmap(Mark as IMarkStyle, 16, "");
				}
				if (Mark is DrawingEntity)
				{
					return QvxApp.StyleFactory.GetBitmap(Mark as IMarkStyle, 16, "");
				}

				return null;
			}
		}
	}
}
