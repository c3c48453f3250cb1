/*
 * Builds a two-row planning panel: a burger toolbar titled with the download-tours resource on
 * top, and a multi-search control for tours below it. Instance gives one lazily created shared
 * panel, while the public constructor can still make separate panels, each with its own id.
 */
using Eto.Forms;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Search;
using BelviVo.Search;
using BelviVo.UI;

#nullable enable

namespace BelviVo.Planning
{
    public class DownloadToursControl : TableLayout, IControl
    {
        private static DownloadToursControl _instance = null!;
        private int _uniqueId;
        private string? _title;
        private int _order;
        private readonly UID _content;
        /// <summary>
        /// Created on first access; later reads return the same panel, because ??= assigns only
        /// while the field is still null.
        /// </summary>
        static public DownloadToursControl Instance => _instance ??= new DownloadToursControl();

        public DownloadToursControl()
        {
            // Each construction takes a new value from DbExtensions.NewNextID, and UniqueId
            // exposes it read-only to outside code because its setter is private.
            _uniqueId = DbExtensions.NewNextID;
            Rows.Add(new TableRow { Cells = { TourPlanning.CreateBurgerToolbar(AppResources.DownloadTours) } });
            // ScaleHeight gives this row the spare vertical space, so the toolbar row above keeps
            // its natural height.
            Rows.Add(new TableRow { ScaleHeight = true, Cells = { new MultiSearchControl(SearchParameter.Tours, false, null, null) } });
        }


        public int UniqueId
        {
            get => _uniqueId;
            private set
            {
                _uniqueId = value;
            }
        }

        public string? Title
        {
            get => _title;
            set
            {
                _title = value;
            }
        }

        public int Order
        {
            get => _order;
            set
            {
                _order = value;
            }
        }


        public UID Content => _content;

        public void Close()
        {
            throw new System.NotImplementedException();
        }



        public void ActiveChanged(bool active)
        {
            throw new System.NotImplementedException();
        }


        public Task Init(UID uid)
        {
            throw new System.NotImplementedException();
        }

        public void SetFocus()
        {
        }

    }
}
