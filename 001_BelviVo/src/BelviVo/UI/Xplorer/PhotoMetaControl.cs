/*
 * Builds a lazily created tab page that shows and edits the folder, file name, tags and EXIF text
 * of the photos in the selection held by the DetailsControl. The layout comes from
 * CreateContentFunc, and LazyLoad then calls Refresh to fill it. Until the page is loaded,
 * NeedLazyLoad makes Refresh and SaveChanges return without touching the text boxes. Editing the
 * path, file or tags box calls back into the details control, and SaveChanges writes path and tags
 * back to every selected photo.
 */
using System.Collections.Generic;
using System.Linq;
using LanraVia.Localization;
using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Tab page to display and edit the photo data of the selected items
    /// </summary>
    public class PhotoMetaControl : LazyTabPage, IDetails
    {
        private LabelTextbox _txtDrive;
        private LabelTextbox txtPath;
        private LabelTextbox txtFile;
        private LabelTextbox txtTags;
        private Eto.Forms.LinkButton btnShowOnDisc;
        private LabelTextbox txtExif;
        private Eto.Forms.Label lblComment;

        private DetailsControl _details;

        public PhotoMetaControl(DetailsControl details) : base()
        {
            _details = details;
            _isScrollable = false;
            Text = AppResources.TextSmallPhotos;
            // The controls are not built here; CreateLayout runs through CreateContentFunc, so the
            // text box fields stay null until then.
            CreateContentFunc = () => CreateLayout();
        }

        Eto.Forms.Control CreateLayout()
        {
            var lblPath = AppResources.TextDbFolder;
            txtPath = new LabelTextbox(lblPath, "", 50, 0, false, true, "");
            // Each new value in the path box makes the details control run
            // UpdateFromSelection(true, false).
            txtPath.OnNewValue += (e) => _details.UpdateFromSelection(true, false);

            txtFile = new LabelTextbox(AppResources.MenuFile, "", 50, 0, false, false, "");
            txtFile.OnNewValue += (e) => _details.UpdateFromSelection(true, false);

            btnShowOnDisc = new Eto.Forms.LinkButton { Text = AppResources.TextShowOnDisc };
            btnShowOnDisc.Click += (s, e) =>
            {
                // Show on disc acts only on the first marked item of the selection, even when
                // several photos are selected.
                var photo = _details._selection.MarkFirstItem as LanraVia.Db.Photo;
                CommandManager.ProcessFileSystemItem(photo.PathFile);
            };

            var btnFolderLayout = StandardLayouts.CreateHorizontalStack(
                new Eto.Forms.StackLayoutItem(txtFile, Eto.Forms.HorizontalAlignment.Stretch),
                btnShowOnDisc);

            txtTags = new LabelTextbox(AppResources.MenuTags, "", 50, 0, false, true, "");
            txtTags.OnNewValue += (e) => _details.UpdateFromSelection(true, false);

            txtExif = new LabelTextbox("", "", 0, 0, true, false, "");

            lblComment = new Eto.Forms.Label { Text = AppResources.TextExifOnlyFirstItem };

            return StandardLayouts.CreateVerticalStack(
                new StackLayoutItem(txtPath, HorizontalAlignment.Stretch),
                new StackLayoutItem(btnFolderLayout, HorizontalAlignment.Stretch),
                new StackLayoutItem(txtTags, HorizontalAlignment.Stretch),
                lblComment,
                new StackLayoutItem(txtExif, HorizontalAlignment.Stretch, true)
                );
        }

        List<Eto.Forms.Command> IDetails.ToolbarCommands
        {
            get
            {
                // This page adds no toolbar commands; each read returns a new empty list.
                var list = new List<Eto.Forms.Command>();
                return list;
            }
        }

        internal override void LazyLoad()
        {
            base.LazyLoad();

            // Refresh returns early while NeedLazyLoad is set, so it runs only after base.LazyLoad
            // has finished.
            Refresh();
        }

        public void Refresh()
        {
            if (NeedLazyLoad)
                return;

            // Distinct collapses equal values: three photos in one folder give a one-item list,
            // two folders give two values.
            txtPath.SetTextFromValues((from s in _details._selection select (s.Mark as Photo).Path).Distinct().ToList());
            txtFile.SetTextFromValues((from s in _details._selection select (s.Mark as Photo).Filename).Distinct().ToList());
            txtTags.SetTextFromValues((from s in _details._selection select (s.Mark as Photo).Tags).Distinct().ToList());

            // Exif is read only after MakeSureExif, so each photo's EXIF is available before the
            // text is built.
            _details._selection.MakeSureExif();

            txtExif.SetTextFromValues((from s in _details._selection select (s.Mark as Photo).Exif).Distinct().ToList());
        }

        public void SaveChanges(ref WhatsChanging change)
        {
            if (NeedLazyLoad)
                return;

            // The same tags and path are written to every selected photo. Only boxes whose
            // HasValue is true are saved, and file name and EXIF are never written here.
            for (int num = 0; num < _details._selection.Count; num++)
            {
                var photo = (_details._selection[num].Mark as Photo);

                if (txtTags.HasValue)
                    photo.Tags = txtTags.Text;

                if (txtPath.HasValue)
                    photo.Path = txtPath.Text;
            }
        }
    }
}
