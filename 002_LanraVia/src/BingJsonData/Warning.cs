namespace BingJsonData
{
    #pragma warning disable 1591

    public class Warning
    {
        private string originField;
        
        private string severityField;
        
        private string textField;
        
        private string toField;
        
        private string warningTypeField;
        
        public string origin {
            get {
                return this.originField;
            }
            set {
                this.originField = value;
            }
        }
        
        public string severity {
            get {
                return this.severityField;
            }
            set {
                this.severityField = value;
            }
        }
        
        public string text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        public string to {
            get {
                return this.toField;
            }
            set {
                this.toField = value;
            }
        }
        
        public string warningType {
            get {
                return this.warningTypeField;
            }
            set {
                this.warningTypeField = value;
            }
        }
    }

    #pragma warning restore 1591
}
