namespace LanraVia.Qmv.Xml.MapsForge
{
    /// <summary>
    /// A line instruction: a stroke or a bitmap along a way.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/renderTheme")]
    public class renderthemeRuleLine
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string src { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stroke { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("stroke-width")]
        public decimal strokewidth { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("stroke-dasharray")]
        public string strokedasharray { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("stroke-linecap")]
        public string strokelinecap { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string curve { get; set; }

        /// <summary>
        /// The key and value of the rule that holds this line, set while the rules are walked.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string k { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string v { get; set; }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public int Draworder { get; set; }
    }
}
