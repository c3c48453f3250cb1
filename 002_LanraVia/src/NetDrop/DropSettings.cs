/*
 * Holds the drop feature's listening flag and port, and calls ValueChangedAction only when a
 * property's value actually changes; assigning the current value stays silent. The port starts at
 * 4444 through its backing field, so construction fires no callback. The callback is kept out of
 * JSON serialization and can be set but not read from outside.
 */
using Newtonsoft.Json;

namespace LanraVia.NetDrop
{
    public class DropSettings
    {
        private bool _listening;
        private int _port;

        public bool Listening
        {
            get { return _listening; }
            set
            {
                if (_listening != value)
                {
                    _listening = value;
                    ValueChangedAction?.Invoke();
                }
            }
        }

        public int Port
        {
            get { return _port; }
            set
            {
                if (_port != value)
                {
                    _port = value;
                    ValueChangedAction?.Invoke();
                }
            }
        }

        public DropSettings()
        {
            _port = 4444;
        }

        [JsonIgnore]
        public System.Action ValueChangedAction { private get; set; }
    }
}
