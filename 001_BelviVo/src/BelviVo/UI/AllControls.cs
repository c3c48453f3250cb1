using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;

namespace BelviVo.UI
{
    /// <summary>
    /// The managers of the main window's controls of one kind (maps, explorers) by that kind.
    /// </summary>
    public static class AllControls
    {
        static readonly Dictionary<Type, object> _managers = new Dictionary<Type, object>();

        internal static void Register<T>(AllControls<T> manager) where T : class, IControl, new()
        {
            _managers[typeof(T)] = manager;
        }

        public static AllControls<T> Get<T>() where T : class, IControl, new()
        {
            return _managers.TryGetValue(typeof(T), out var manager) ? (AllControls<T>)manager : null;
        }
    }

    /// <summary>
    /// The open controls of one kind, the active one among them, and the panel that shows them.
    /// </summary>
    public class AllControls<T> : List<T> where T : class, IControl, new()
    {
        private T _active;

        /// <summary>
        /// The panel of the main window that shows these controls; the layout hands it on.
        /// </summary>
        public MultiControlPanel ControlContainer { get; set; }

        public AllControls()
        {
            AllControls.Register(this);
        }

        public bool IsEmpty => Count == 0;

        /// <summary>
        /// The active control, or null when none is.
        /// </summary>
        public T ActiveInstance => _active;

        /// <summary>
        /// The active control; with none active, the first one.
        /// </summary>
        public T Active
        {
            get => _active ?? this.FirstOrDefault();
            set
            {
                if (ReferenceEquals(_active, value))
                    return;
                var old = _active;
                _active = value;
                old?.ActiveChanged(false);
                value?.ActiveChanged(true);
            }
        }

        public virtual async Task<T> CreateNew(UID content = null)
        {
            var control = new T();
            Add(control);
            LoadSettings(IndexOf(control), control);
            await control.Init(content);
            Active = control;
            return control;
        }

        /// <summary>
        /// Makes sure one control exists, so there is an active one.
        /// </summary>
        public async Task EnsureActiveAsync()
        {
            if (IsEmpty)
                await CreateNew(null);
        }

        /// <summary>
        /// Called when the panel is shown: it gets a control if it has none.
        /// </summary>
        public void EnsureActive()
        {
            _ = EnsureActiveAsync();
        }

        public virtual void LoadSettings(int index, T control)
        {
        }

        public virtual void SaveSettings()
        {
        }

        public virtual void Close(IControl control)
        {
            control.Close();
            Remove((T)control);
            ControlContainer?.RemoveControl(control);
            if (ReferenceEquals(_active, control))
                Active = this.FirstOrDefault();
        }

        public virtual void Close()
        {
            foreach (var control in this.ToList())
                Close(control);
        }
    }
}
