namespace LanraVia.Qmv.Xml.MapsForge
{
    /// <summary>
    /// A caption instruction: the text of tag k, with an optional symbol src.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/renderTheme")]
    public class renderthemeRuleCaption
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string k { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string src { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public decimal dy { get; set; }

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

        /// <summary>
        /// "key_value" of the rule that holds this caption, set while the rules are walked.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string kv { get; set; }
    }
}
