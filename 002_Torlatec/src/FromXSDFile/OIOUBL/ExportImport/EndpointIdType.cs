/*
 * Fixed set of identifier schemes, each pairing an endpoint scheme ID with a scheme ID; the two
 * strings are equal in every instance. The private constructor limits the set to the five static
 * instances. FormatId adjusts an identifier to suit its scheme.
 */
namespace FromXSDFile.OIOUBL.ExportImport
{
    public class EndpointIdType
    {
        private const string SCHEMEID_DK_CVR = "DK:CVR";
        private const string ENDPOINT_SCHEMEID_DK_CVR = "DK:CVR";
        private const string SCHEMEID_IS_KT = "IS:KT";
        private const string ENDPOINT_SCHEMEID_IS_KT = "IS:KT";
        private const string SCHEMEID_DUNS = "DUNS";
        private const string ENDPOINT_SCHEMEID_DUNS = "DUNS";
        private const string SCHEMEID_GLN = "GLN";
        private const string ENDPOINT_SCHEMEID_GLN = "GLN";
        private const string SCHEMEID_ZZZ = "ZZZ";
        private const string ENDPOINT_SCHEMEID_ZZZ = "ZZZ";
        private const string PREFIX_DK = "DK";

        private readonly string schemeId;
        private readonly string endPointSchemeId;
        public string SchemeID { get { return schemeId; } }

        public static readonly EndpointIdType DK_CVR = new EndpointIdType("DK:CVR", "DK:CVR");
        public static readonly EndpointIdType DUNS = new EndpointIdType("DUNS", "DUNS");
        public static readonly EndpointIdType GLN = new EndpointIdType("GLN", "GLN");
        public static readonly EndpointIdType ZZZ = new EndpointIdType("ZZZ", "ZZZ");

        public static readonly EndpointIdType IS_KT = new EndpointIdType("IS:KT", "IS:KT");

        /// <summary>
        /// The endpoint scheme comes first, and it alone decides FormatId's behaviour.
        /// </summary>
        private EndpointIdType(string endPointSchemeId, string schemeId)
        {
            this.endPointSchemeId = endPointSchemeId;
            this.schemeId = schemeId;
        }

        /// <summary>
        /// For DK:CVR, "12345678" becomes "DK12345678" and "DK12345678" stays as is; a null ID
        /// throws there. Every other scheme returns the ID unchanged.
        /// </summary>
        public string FormatId(string endpointId)
        {
            string formattedEndpointId = endpointId;
            switch (endPointSchemeId)
            {
                case ENDPOINT_SCHEMEID_DK_CVR:
                    if (!endpointId.StartsWith(PREFIX_DK))
                        formattedEndpointId = PREFIX_DK + endpointId;
                    break;
            }

            return formattedEndpointId;
        }
    }
}
