namespace LanraVia.Qmv.Xml.MapsForge
{
    /// <summary>
    /// An area instruction: a fill (or bitmap) and an outline.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/renderTheme")]
    public class renderthemeRuleArea
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string src { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fill { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stroke { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("stroke-width")]
        public decimal strokewidth { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public int Draworder { get; set; }
    }
}
