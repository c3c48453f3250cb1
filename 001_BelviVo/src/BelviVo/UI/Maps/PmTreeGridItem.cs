/*
 * Provides the default tree-grid row for a mark in the map project tree, supplying its label,
 * icon, sort key and visibility. Visibility is the inverse of the mark's Hidden flag. Switching it
 * carries over to child rows unless the mark is a POI source, and then the active map is told to
 * update.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using BelviVo.UI.Xplorer;
using SylaNor.Maps;

namespace BelviVo.UI.Maps
{
    public class PmTreeGridItem : ListPresenterTreeItem
    {
        int _id;
        bool _checkBoxVisible = true;

        public PmTreeGridItem(IMarkEx m) : base(m)
        {
        }

        protected override Image Icon
        {
            get
            {
                return GridImages.GetItemImage(MarkEx.Mark);
            }
        }

        public override bool CanHaveTreeChildren
        {
            get
            {
                // A null child collection counts as no children, and the setter ignores its value,
                // so the result always follows the current children.
                TreeGridItemCollection children = Children;
                if (children != null)
                {
                    return Children.Count > 0;
                }
                return false;
            }
            set { }
        }
        public override string NameStatus
        {
            get
            {
                // The checks run in order, so a mark with children always shows its count. For
                // example, "Roads" with 3 children shows "Roads (3)" even when it is internal or
                // new, and internal marks never get the new-item prefix.
                if (Children.Count > 0)
                {
                    return Mark.Name + " (" + Children.Count + ")";
                } else if (StandardMaps.IsInternal(Mark))
                {
                    return Mark.Name;
                } else if (Mark.IsNewMark())
                {
                    return "(" + AppResources.AppBarNewText + ") " + Mark.Name;
                }
                return Mark.Name;
            }
        }

        public int MapcontrolId
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public bool CheckBoxVisible
        {
            get
            {
                return _checkBoxVisible;
            }
            set
            {
                _checkBoxVisible = value;
            }
        }

        public string SortName
        {
            get
            {
                // The "000" prefix puts the internal entry ahead of names that start with letters.
                if (Mark.Name == ProjectManagerControl._internal)
                    return "000" + Mark.Name;
                return Mark.Name;
            }
        }

        public virtual bool Visible
        {
            get
            {
                return !MarkEx.Hidden;
            }
            set
            {
                MarkEx.Hidden = !value;

                Selection selection = new Selection();

                // do the children as well...
                if (Children != null && Children.Count > 0 && !MarkEx.IsPoiSource())
                {
                    // The selection holds only the children and not this mark, and the tree is
                    // refreshed so that the children's check boxes show the new state.
                    foreach (PmTreeGridItem child in Children)
                    {
                        selection.Add(child.MarkEx);
                        child.MarkEx.Hidden = !value;
                    }
                    ProjectManagerControl.Instance.RefreshTree();
                } else
                {
                    selection = new Selection(MarkEx);
                }

                // Only the active map is updated here.
                QvxApp.MapsManager.Active.UpdateAfterChange(selection, null, WhatsChanging.Visibility);
            }
        }
    }
}
