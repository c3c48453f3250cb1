namespace LanraVia.Qmv.Xml.MapsForge
{
    /// <summary>
    /// Serialisation shape of a render theme file, root element "rendertheme" in the render theme
    /// namespace; its rules are matched against the tags of the map items.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/renderTheme")]
    [System.Xml.Serialization.XmlRootAttribute("rendertheme", Namespace="http://mapsforge.org/renderTheme", IsNullable=false)]
    public class rendertheme
    {
        [System.Xml.Serialization.XmlElementAttribute("rule")]
        public renderthemeRule[] rule { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int version { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("map-background")]
        public string mapbackground { get; set; }

        /// <summary>
        /// The program's own render modes, e.g. "OverlayRenderAreas".
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string qvrendermode { get; set; }
    }
}
