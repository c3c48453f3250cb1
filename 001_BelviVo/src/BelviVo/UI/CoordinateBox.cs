namespace BelviVo.UI
{
    using System;
    using Eto.Forms;
    using LanraVia.Geo;

    /// <summary>
    /// A caption and a text box for one coordinate in any of the coordinate systems; each edit is
    /// parsed and its validity handed to the enabler.
    /// </summary>
    public class CoordinateBox : LabelTextbox
    {
        private Coordinate _coordinate;
        private Action<bool> _enabler;

        public CoordinateBox(String label, Coordinate coordinate, Action<bool> enabler, int labelwidth = 0, int textwidth = 0)
            : base(label, Coordinatesystems.ToStringCoo(coordinate), labelwidth, textwidth)
        {
            _coordinate = coordinate;
            _enabler = enabler;
            OnNewValue += OnTextChanged;
        }

        public Coordinate Coordinate { get { return _coordinate; } }

        private void OnTextChanged(TextControl sender)
        {
            bool ok = Coordinatesystems.TryParse(Text, ref _coordinate);
            if (_enabler != null) _enabler(ok);
        }
    }
}
