namespace FromXSDFile.OIOUBL.ExportImport
{
    /// <summary>
    /// One error from the schematron validation result (a Schematron/Error node): its context
    /// attribute and its Pattern, Description and Xpath children.
    /// </summary>
    public class XMLValidationError
    {
        private readonly string context;
        private readonly string pattern;
        private readonly string description;
        private readonly string xpath;

        public XMLValidationError(string context, string pattern, string description, string xpath)
        {
            this.context = context;
            this.pattern = pattern;
            this.description = description;
            this.xpath = xpath;
        }

        public string Context
        {
            get { return context; }
        }

        public string Pattern
        {
            get { return pattern; }
        }

        public string Description
        {
            get { return description; }
        }

        public string Xpath
        {
            get { return xpath; }
        }

    }
}
