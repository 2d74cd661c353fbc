/*
 * Holds one document's delivery details and writes them under a parent XML element as a cac
 * Delivery element through BaseDocument's helpers. The Delivery element is written only when there
 * is a delivery date, an address line or street name, or a party ID. Inside it,
 * ActualDeliveryDate, DeliveryLocation and DeliveryParty are each added only when their own data
 * is present. Subclasses can override AppendPostalAddress or Append to change how parts are
 * written.
 */
using System;
using System.Xml;

namespace FromXSDFile.OIOUBL.ExportImport
{
    public class Delivery
    {
        private readonly PostalAddress postalAddress;
        private readonly DateTime actualDeliveryDate;
        private readonly string deliveryId;
        private readonly string partyId;
        private readonly bool benefitReceiver;
        private const string DELIVERY = "Delivery";
        private const string DELIVERYPARTY = "DeliveryParty";
        private const string PARTYIDENTIFICATION = "PartyIdentification";
        private const string ACTUAL_DELIVERY_DATE = "ActualDeliveryDate";
        private const string DELIVERY_LOCATION = "DeliveryLocation";
        private const string DELIVERY_ADDRESS = "Address";
        private const string DELIVERY_DESPATCH = "Despatch";
        private const string DELIVERY_DESPATCHADDRESS = "DespatchAddress";
        private const string DELIVERY_SCHEME_ZZZ = "ZZZ";
        private const string DELIVERY_SCHEME_CPR = "DK:CPR";
        private const string DELIVERY_SCHEME_PNUMBER = "DK:P";

        public PostalAddress PostalAddress { get { return postalAddress; } }

        /// <summary>
        /// DateTime.MinValue stands for no delivery date. postalAddress must not be null, because
        /// Append reads its AddressLine1 and StreetName.
        /// </summary>
        public Delivery(DateTime actualDeliveryDate, string id, PostalAddress postalAddress, string partyId, bool benefitReceiver)
        {
            this.postalAddress = postalAddress;
            this.actualDeliveryDate = actualDeliveryDate;
            this.deliveryId = id;
            this.partyId = partyId;
            this.benefitReceiver = benefitReceiver;
        }

        protected virtual void AppendPostalAddress(BaseDocument baseDoc, XmlDocument doc, XmlElement parent, string addressName, PostalAddress address)
        {
            // Hands the address to PostalAddress.Append, which writes it under parent using the
            // element name passed in.
            address.Append(baseDoc, doc, parent, addressName);
        }

        internal virtual void Append(BaseDocument baseDoc, XmlDocument doc, XmlElement parent)
        {
            // An address counts as present only through AddressLine1 or StreetName; other address
            // fields alone do not trigger the element.
            if (actualDeliveryDate != DateTime.MinValue || postalAddress.AddressLine1 != null || postalAddress.StreetName != null || partyId != null)
            {
                XmlElement deliveryEle = baseDoc.AppendCacElement(doc, parent, DELIVERY);
                if (actualDeliveryDate != DateTime.MinValue)
                {
                    XmlElement ActualDeliveryDateEle = baseDoc.AppendCbcElement(doc, deliveryEle, ACTUAL_DELIVERY_DATE, actualDeliveryDate);
                }

                if (postalAddress.AddressLine1 != null || postalAddress.StreetName != null)
                {
                    XmlElement deliveryAddress = baseDoc.AppendCacElement(doc, deliveryEle, DELIVERY_LOCATION);
                    // Only a null or empty deliveryId leaves out the ID. When it is written, it comes
                    // before the address and uses scheme ZZZ.
                    if (!string.IsNullOrEmpty(deliveryId))
                    {
                        XmlElement idEle = baseDoc.AppendCbcElement(doc, deliveryAddress, "ID", deliveryId);
                        idEle.SetAttribute("schemeID", DELIVERY_SCHEME_ZZZ);
                    }
                    // The PostalAddress property returns the same object as the postalAddress
                    // field.
                    AppendPostalAddress(baseDoc, doc, deliveryAddress, DELIVERY_ADDRESS, PostalAddress);
                }

                // Unlike deliveryId, only null skips the party, so an empty partyId still writes
                // an empty ID element.
                if (partyId != null)
                {
                    XmlElement deliveryPartyEle = baseDoc.AppendCacElement(doc, deliveryEle, DELIVERYPARTY);
                    XmlElement partyIdentEle = baseDoc.AppendCacElement(doc, deliveryPartyEle, PARTYIDENTIFICATION);
                    XmlElement idEle = baseDoc.AppendCbcElement(doc, partyIdentEle, "ID", partyId);
                    // A benefit receiver is identified under DK:CPR; every other party uses DK:P.
                    idEle.SetAttribute("schemeID", benefitReceiver ? DELIVERY_SCHEME_CPR : DELIVERY_SCHEME_PNUMBER);
                }
            }
        }
    }
}
