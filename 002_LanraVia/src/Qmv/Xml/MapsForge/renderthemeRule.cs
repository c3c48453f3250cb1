namespace LanraVia.Qmv.Xml.MapsForge
{
    /// <summary>
    /// One rule: element e ("node", "way" or "0" for both), keys k and values v ('|' lists), the
    /// zoom range, its render instructions and its child rules.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mapsforge.org/renderTheme")]
    public class renderthemeRule
    {
        [System.Xml.Serialization.XmlElementAttribute("line")]
        public renderthemeRuleLine[] line { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("area")]
        public renderthemeRuleArea[] area { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("caption")]
        public renderthemeRuleCaption[] caption { get; set; }

        public renderthemeRulePathText pathText { get; set; }

        public renderthemeRuleSymbol symbol { get; set; }

        public renderthemeRuleLineSymbol lineSymbol { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("rule")]
        public renderthemeRule[] rule { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string e { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string k { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string v { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string closed { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("zoom-min")]
        public byte zoommin { get; set; }

        /// <summary>
        /// 0 when absent: no upper bound.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("zoom-max")]
        public byte zoommax { get; set; }
    }
}
