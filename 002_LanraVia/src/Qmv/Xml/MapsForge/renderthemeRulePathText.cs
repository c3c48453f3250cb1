namespace LanraVia.Qmv.Xml.MapsForge
{
    /// <summary>
    /// A text along a way: the text of tag k.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/renderTheme")]
    public class renderthemeRulePathText
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string k { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("font-size")]
        public decimal fontsize { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("font-style")]
        public string fontstyle { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fill { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stroke { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("stroke-width")]
        public decimal strokewidth { get; set; }
    }
}
