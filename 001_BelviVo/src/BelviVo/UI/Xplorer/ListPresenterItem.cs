/*
 * Wraps an IMarkEx as a tree-grid row and exposes the mark, its view model, its name and a UID
 * derived from it. Changes to Busy and Connected are reported to listeners through
 * OnPropertyChanged, marshalled onto the UI thread with Application.Instance.Invoke. Setting
 * Connected also queues a command-manager update for the wrapped mark on a background task.
 */
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using System.ComponentModel;
using System;

namespace BelviVo.UI.Xplorer
{
    public class ListPresenterItem : TreeGridItem, INotifyPropertyChanged, IGridItemMark {
        private IMarkEx grs;
        private eDatatypes grt;
        private readonly Image gru;
        private readonly Image grv;
        private readonly string grw;

        public ListPresenterItem(IMarkEx a) {
            grw = string.Empty;
            MarkEx = a;
        }

        private bool _busy;
        public bool Busy {
            get {
                return _busy;
            }
            set {
                // Returning early on an unchanged value avoids a UI-thread invoke and a redundant
                // change notification.
                if ((value) == (_busy)) return;
                _busy = value;
                (Application.Instance).Invoke(() =>
{
    // The notification names "image", not "Busy", so only listeners keyed on "image" see this
    // change.
    OnPropertyChanged("image");
});
            }
        }

        private bool _connected;
        public bool Connected {
            get {
                return _connected;
            }
            set {
                if ((value) == (_connected)) return;
                _connected = value;
                (Application.Instance).Invoke(() =>
{
    OnPropertyChanged("tooltip");
});
                // Task.Run is not awaited, so the setter returns before UpdateAfterNew finishes.
                Task.Run(async () =>
{
    await QvxApp.CommandManager.UpdateAfterNew(new Selection(MarkEx), true);
});
            }
        }

        /// <summary>
        /// Writing the field directly raises no tooltip notification and starts no update; a later
        /// Connected = true is then a no-op because the value is unchanged.
        /// </summary>
        internal void MarkConnected()
        {
            _connected = true;
        }

        public IMarkEx MarkEx {
            get {
                return grs;
            }
            set {
                grs = value;
            }
        }

        /// <summary>
        /// Yields null when no MarkEx is set instead of throwing.
        /// </summary>
        public virtual ViewModel Viewmodel {
            get {
                IMarkEx a = MarkEx;
                if ((a) == null) return null;
                return a.Viewmodel;
            }
        }

        public IMark Mark {
            get {
                IMarkEx a = MarkEx;
                if ((a) == null) return null;
                return a.Mark;
            }
        }

        public eDatatypes Datatype {
            get {
                return grt;
            }
            set {
                grt = value;
            }
        }

        /// <summary>
        /// The prefix of the property names that the explorer's text columns bind to (FirstRowKm...).
        /// </summary>
        public const string FirstRow = nameof(FirstRow);

        /// <summary>
        /// A new UID is built on every read from the current MarkEx.
        /// </summary>
        public UID Uid {
            get {
                return UID.Create(MarkEx);
            }
        }

        protected virtual Image Icon {
            get {
                return gru;
            }
        }

        public virtual Image WebIcon {
            get {
                return grv;
            }
        }

        public virtual string SortKey {
            get {
                return grw;
            }
        }

        /// <summary>
        /// Yields null when either MarkEx or its Mark is null.
        /// </summary>
        public virtual string NameStatus {
            get {
                IMark a = Mark;
                if (a == null) {
                    return null;
                }
                return a.Name;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string a)
        {
            // The local copy keeps a handler removed after the null check from being invoked as
            // null.
            PropertyChangedEventHandler propertyChangedEventHandler = PropertyChanged;
            if (propertyChangedEventHandler == null) return;
            propertyChangedEventHandler(this, new PropertyChangedEventArgs(a));
        }
    }
}
