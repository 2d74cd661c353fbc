/*
 * Bank choices per country as separate enums, plus a SEPA format choice and a two-value
 * NetsBSType.
 */
using Torlatec.Common;
using Torlatec.Common.Utility;

namespace Torlatec.ClientTools.DataModel {
    /// <summary>
    /// Standard is 0, so it is the default SEPA choice.
    /// </summary>
    public enum SEPABank {
        Standard,
        Nordea,
        Deutsche_Kreditwirtschaft
    }
    /// <summary>
    /// Enums that start with None use 0 for no bank selected.
    /// </summary>
    public enum dkBank {
        None,
        Danske_Bank,
        Nordea,
        BankConnect,
        Handelsbanken
    }
    public enum ukBank {
        None,
        Danske_Bank
    }
    /// <summary>
    /// seBank, IcelandBank and eeBank have no None member, so their default value is the first bank
    /// listed.
    /// </summary>
    public enum seBank {
        SEB
    }
    public enum noBank {
        None,
        Nordea,
        Danske_Bank,
        DNB_Bank,
        SpareBank
    }
    public enum chBank {
        None,
        UBS_SIX,
        CreditSuisse
    }
    public enum IcelandBank {
        Arion,
        Landsbanki,
        Íslandbanki,
        Sparisjóðir
    }
    /// <summary>
    /// Total is 0 and therefore the default.
    /// </summary>
    public enum NetsBSType {
        Total,
        Basis
    }

    public enum deBank {
        None,
        StarMoney_SFirm,
        Deutsche_Kreditwirtschaft,
        Volks_Raiffeisenbanken,
        Commerzbank
    }
    public enum nlBank {
        None,
        Rabobank,
        ING_Bank,
        ABN_Amro_bank
    }
    
    public enum ltBank {
        None,
        Standard,
        Swedbank,
        SEB,
        Luminor
    }
    public enum eeBank {
        Swedbank,
        LHV_bank
    }
}
