namespace LanraVia.Qmv.Xml.MapsForge
{
    /// <summary>
    /// A symbol instruction: the icon src drawn at a node.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/renderTheme")]
    public class renderthemeRuleSymbol
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string src { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("symbol-width")]
        public decimal symbolwidth { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("symbol-height")]
        public decimal symbolheight { get; set; }
    }
}
