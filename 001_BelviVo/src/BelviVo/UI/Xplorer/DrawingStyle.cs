/*
 * Keeps a style editor's controls (two colors, two sizes, a symbol picker) and moves an
 * IMarkStyle's values into and out of them. ApplyStyle stores the style and entity type, fills the
 * controls and shows only those that fit the type. BuildStyle writes the control values back into
 * that same stored object, so ApplyStyle must run first.
 */
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Db;
using GeoJSON.Net.Geometry;
using GeoJSON.Net.Feature;
using Newtonsoft.Json;
using MetadataExtractor;
using MetadataExtractor.Formats.Gif;
using MetadataExtractor.Formats.Png;
using MetadataExtractor.Formats.Exif;

namespace BelviVo.UI.Xplorer
{
    internal class DrawingStyle
    {
        public delegate void ValueChangedDelegate(Control sender);

        LabelColorpicker _color1;
        LabelColorpicker _color2;
        LabelNumericStepper _size1;
        LabelNumericStepper _size2;
        SymbolPicker _symbolPicker;

        public Control Control { get; private set; }
        public event ValueChangedDelegate OnNewValue;

        /// <summary>
        /// Set current style settings from a style
        /// </summary>
        public void ApplyStyle(IMarkStyle style, DrawingEntityType drawingType)
        {
            _style = style;
            _drawingType = drawingType;

            _color1.Value = style.Color1;
            _color2.Value = style.Color2;
            _size1.SetValueSilently(style.Size1);
            _size2.SetValueSilently(style.Size2);
            _symbolPicker.Value = style.Symbol;

            _color1.Visible = true;
            // For example, a Node shows both colors and size2; a Polyline shows color1 and size1;
            // a Symbol shows both colors, size1 and the symbol picker.
            _color2.Visible = _drawingType != DrawingEntityType.Polyline;
            _size1.Visible = _drawingType != DrawingEntityType.Node;
            _size2.Visible = _drawingType == DrawingEntityType.Node;
            _symbolPicker.Visible = _drawingType == DrawingEntityType.Symbol;
        }

        /// <summary>
        /// Write the current style settings into the locally set style and return it
        /// </summary>
        public IMarkStyle BuildStyle()
        {
            _style.Color1 = _color1.Value;
            _style.Color2 = _color2.Value;
            // The cast truncates a fractional stepper value, so 2.7 is stored as 2.
            _style.Size1 = (int)_size1.Value;
            _style.Size2 = (int)_size2.Value;
            _style.Symbol = _symbolPicker.Value;
            // This is the instance passed to ApplyStyle, so anyone holding it sees the new values.
            return _style;
        }

        /// <summary>
        /// Locally set style object, updated when BuildStyle is called
        /// </summary>
        IMarkStyle _style;

        /// <summary>
        /// Locally set style entity type
        /// </summary>
        DrawingEntityType _drawingType;

        void RaiseNewValue(Control o) { if (OnNewValue != null) OnNewValue(o); }
    }
}
