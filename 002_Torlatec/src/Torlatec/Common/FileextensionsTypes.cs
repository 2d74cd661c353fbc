/*
 * File type codes named after extensions, numbered from BMP at 0; UNK has value 9, so an unset
 * value reads as BMP, not UNK.
 */
namespace Torlatec.Common {
    public enum FileextensionsTypes {
        BMP,
        GIF,
        IEF,
        JPEG,
        JFIF,
        SVG,
        TIFF,
        PNG,
        PDF,
        UNK,
        TXT,
        DOC,
        DOCX,
        XLS,
        XLSX,
        RTF,
        HTML,
        MHT,
        ODT,
        XML,
        ENUB,
        CSV,
        ZIP,
        DIR,
        XLSM,
        XLTX,
        MSG,
        EML,
        ODS,
        WWW
    }
}
