namespace LanraVia.Qmv.Xml.MapsForge
{
    /// <summary>
    /// A symbol repeated along a way.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/renderTheme")]
    public class renderthemeRuleLineSymbol
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string src { get; set; }
    }
}
