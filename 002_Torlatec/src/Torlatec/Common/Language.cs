/*
 * Language codes run from Default (0) to ar (27); en_uk, en_au and pt_br carry explicit 28 to 30,
 * continuing that sequence.
 */
namespace Torlatec.Common {
    public enum Language {
        Default,
        en,
        da,
        sv,
        nb,
        fi,
        de,
        es,
        pt,
        fr,
        ru,
        nl,
        tr,
        it,
        /// <summary>
        /// Capitalised because is is a C# keyword.
        /// </summary>
        Is,
        pl,
        cs,
        lv,
        et,
        lt,
        hu,
        th,
        de_at,
        de_ch,
        en_us,
        en_sg,
        ro,
        ar,
        en_uk = 28,
        en_au = 29,
        pt_br = 30
    }
}
