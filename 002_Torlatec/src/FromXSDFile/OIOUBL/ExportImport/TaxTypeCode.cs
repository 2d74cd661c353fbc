using System.Xml;

namespace FromXSDFile.OIOUBL.ExportImport
{
    /// <summary>
    /// Code of the OIOUBL tax type code list (urn:oioubl:codelist:taxtypecode-1.1). The member
    /// names are the codes written.
    /// </summary>
    public enum TaxTypeCode
    {
        StandardRated = 0,
        ZeroRated = 1,
        ReverseCharge = 2,
    }

    public static class TaxTypeCodeExtensions
    {
        private const string TAX_TYPE_CODE = "TaxTypeCode";
        private const string TAX_TYPE_CODE_LIST_ID = "urn:oioubl:codelist:taxtypecode-1.1";
        private const string TAX_TYPE_CODE_LIST_AGENCY_ID = "320";

        /// <summary>
        /// Appends cbc:TaxTypeCode (with listAgencyID and listID) to the TaxScheme element.
        /// </summary>
        internal static void Append(this TaxTypeCode taxTypeCode, BaseDocument baseDoc, XmlDocument doc, XmlElement taxScheme)
        {
            var code = baseDoc.AppendCbcElement(doc, taxScheme, TAX_TYPE_CODE, taxTypeCode.ToString());
            code.SetAttribute(BaseDocument.LIST_AGENCY_ID, TAX_TYPE_CODE_LIST_AGENCY_ID);
            code.SetAttribute(BaseDocument.LIST_ID, TAX_TYPE_CODE_LIST_ID);
        }
    }
}
