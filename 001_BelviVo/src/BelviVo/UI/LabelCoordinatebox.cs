/*
 * Reads the box's text as a coordinate through Coordinatesystems and writes a coordinate back as
 * text with SetTextWithoutEvents.
 */
using LanraVia.Geo;

namespace BelviVo.UI
{
    /// <summary>
    /// Textbox to allow entering a coordinate.
    /// </summary>
    public class LabelCoordinatebox : LabelTextbox
    {
        public LabelCoordinatebox(string label, string content = "", int width = 0, int maxWidth = 0, bool withHelp=true)
            : base(label, content, width, maxWidth, false, withHelp)
        {
         
        }

        /// <summary>
        /// Gets or sets the coordinate.
        /// </summary>
        public Coordinate Coordinate
        {
            get
            {
                Coordinate value = null;
                // When TryParse fails, the getter returns null, so callers must handle null for
                // unparsable text.
                if (Coordinatesystems.TryParse(Text, ref value)) return value;
                return null;
            }
            set {
                // The text is formatted by the same Coordinatesystems class whose TryParse the
                // getter uses to read it back.
                SetTextWithoutEvents(Coordinatesystems.ToStringCoo(value));
            }
        }


    }
}
