using System.Globalization;
using System.Xml.Linq;

namespace LanraVia
{
    /// <summary>
    /// Attributes of XML elements as the portals read them.
    /// </summary>
    public static class HelperXml
    {
        /// <summary>
        /// The attribute's text, or an empty string when the element has no such attribute.
        /// </summary>
        public static string XeAttribute(XElement element, string name)
        {
            return element?.Attribute(name)?.Value ?? string.Empty;
        }

        /// <summary>
        /// The attribute as a number written with a decimal point; 0 when it is missing or no
        /// number.
        /// </summary>
        public static double XeAttributeDouble(XElement element, string name)
        {
            double.TryParse(XeAttribute(element, name), NumberStyles.Float, CultureInfo.InvariantCulture, out var value);
            return value;
        }
    }
}
