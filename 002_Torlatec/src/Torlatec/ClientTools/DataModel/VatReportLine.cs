/*
 * One row of a VAT report, filled through public fields and read through display properties. The
 * Order field picks the row kind: -1 names a group of sales or purchase accounts, 0 is an account
 * line, 1 is a total, and other values show no name. CalcRate derives _Rate from the VAT code at
 * FromDate and adjusts _CalculatedVAT for a second rate. The properties report 0 for amounts on
 * rows where they don't apply.
 */
using System;
using Torlatec.DataModel;
using Torlatec.Common;
using Torlatec.Common.Utility;
using System.ComponentModel.DataAnnotations;
using Torlatec.ClientTools.Util;

namespace Torlatec.ClientTools.DataModel
{
    public class VatReportLine
    {
        public GLAccount Account;
        public string AccountNumber;
        public string Text;
        public GLVat Vat;
        public DateTime FromDate;
        public double AmountWithVat, AmountWithout;
        public double _BaseVAT, _PostedVAT, _CalculatedVAT, _Rate;
        public int Order;
        public byte AccountIsVat;
        public bool isvatotal;
        public byte IsOffsetAccount;
        public byte VatType;
        public byte _VatOperation;

        public string vatOperation;
        public string BaseVatText;
        public GLVatType VatOpr;
        public string helptext;

        /// <summary>
        /// Needs Vat to be set. _Rate starts at the first percentage for FromDate. A nonzero second
        /// percentage is computed on AmountWithVat by the Netto method. If rate 2 is part of the
        /// gross, that amount is added to _CalculatedVAT and the percentage to _Rate; if the VAT
        /// account is also the rate-2 offset account, both are subtracted instead; otherwise
        /// neither changes. _CalculatedVAT is adjusted, not reset, so a second call applies rate 2
        /// again. Example: 25 and 5 with rate 2 in the gross gives _Rate 30.
        /// </summary>
        public void CalcRate(bool RoundTo100)
        {
            _Rate = Vat.VatPct1(FromDate);
            var p2 = Vat.VatPct2(FromDate);
            if (p2 != 0)
            {
                var pctAmount2 = Vat.VatAmount2(AmountWithVat, FromDate, RoundTo100, GLVatCalculationMethod.Netto);
                if (Vat._Rate2PartOfBrutto)
                {
                    _CalculatedVAT += pctAmount2;
                    _Rate += p2;
                }
                else if (Vat._Account == Vat._OffsetAccountRate2)
                {
                    _CalculatedVAT -= pctAmount2;
                    _Rate -= p2;
                }
            }
        }


        /// <summary>
        /// Text, when set, overrides everything. For Order -1, VatType 0 selects the payable
        /// wording and any other value the receivable one. AccountIsVat and IsOffsetAccount then
        /// choose between the offset, VAT-account and accounts-with-VAT headings. For Order 0, the
        /// account's VAT code is appended in parentheses when present.
        /// </summary>
        [Display(Name = "AccName", ResourceType = typeof(VatReportText))]
        public string AccName
        {
            get
            {
                if (Text != null)
                    return Text;
                if (Order == -1 )
                {
                    var salesOrPurhTxt = VatType == 0 ? Localization.lookup("AccountTypeSalesTaxPayable") : Localization.lookup("AccountTypeSalesTaxReceive");
                    if (AccountIsVat == 1)
                    {
                        if (IsOffsetAccount == 1)
                        {
                            return $"{Localization.lookup("Accounts")} : {Localization.lookup("SalesTaxOffset")} ({salesOrPurhTxt})";
                        }
                        else
                        {
                            return Localization.lookup("Accounts") + " : " + salesOrPurhTxt;
                        }
                    }
                    else
                    {
                        return Localization.lookup("AccountsWithVAT") + " : " + salesOrPurhTxt;
                    }
                }
                else if (Order == 0)
                {
                    if (Account._Vat != null)
                        return $"{AccountNumber} - {Account._Name} ({Account._Vat})";
                    else
                        return AccountNumber + " - " + Account._Name;
                }
                else if (Order == 1)
                    return Localization.lookup("Total");
                else
                    return null;
            }
        }

        /// <summary>
        /// Accumulated and WithoutVAT show amounts only on account lines and totals (Order 0 or 1).
        /// Any other row reports 0.
        /// </summary>
        [Display(Name = "Accumulated", ResourceType = typeof(VatReportText))]
        public double Accumulated
        {
            get
            {
                if ((Order == 0 || Order == 1) && AmountWithVat != 0)
                    return AmountWithVat;
                else
                    return 0;
            }
        }

        [Display(Name = "WithoutVAT", ResourceType = typeof(VatReportText))]
        public double WithoutVAT
        {
            get
            {
                if ((Order == 0 || Order == 1) && AmountWithout != 0)
                    return AmountWithout;
                else
                    return 0;
            }
        }

        [Display(Name = "Vat", ResourceType = typeof(GLTableText))]
        public string VatCode
        {
            get
            {
                if (Vat == null) return null;
                return Vat._Vat;
            }
        }

        [Display(Name = "VatOperation", ResourceType = typeof(VatReportText))]
        public string VatOperation
        {
            get
            {
                return vatOperation;
            }
        }

        [Display(Name = "Rate", ResourceType = typeof(GLVatText))]
        [Price(Mask = "0.0##")]
        [DisplayFormat(DataFormatString = "{0:N3}", ApplyFormatInEditMode = true)]
        public double Rate
        {
            get { return _Rate; }
        }

        [Display(Name = "PostedVAT", ResourceType = typeof(VatReportText))]
        public double PostedVAT
        {
            get { return _PostedVAT; }
        }


        /// <summary>
        /// Zero for rows of VAT accounts themselves, and for rows without a VAT code unless they
        /// are totals. A total keeps its _CalculatedVAT even when Vat is null.
        /// </summary>
        [Display(Name = "CalculatedVAT", ResourceType = typeof(VatReportText))]
        public double CalculatedVAT
        {
            get
            {
                if (AccountIsVat != 0 || (Vat == null && Order != 1))
                    return 0;
                return _CalculatedVAT;
            }
        }

    }
}
