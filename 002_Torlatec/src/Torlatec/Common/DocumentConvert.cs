/*
 * Maps a file name or extension to a FileextensionsTypes value. GetExtension keeps the text after
 * the last dot, and GetDocumentType strips a leading dot and matches the rest against the enum's
 * member names, ignoring case. If no name matches, it tries a few short aliases and otherwise
 * returns UNK.
 */
using System;
using System.Text.RegularExpressions;

namespace Torlatec.Common
{
    public static class DocumentConvert
    {
        public const FileextensionsTypes MaxValue = FileextensionsTypes.WWW;

        public static string GetExtension(string fileName)
        {
            // Matches the run of non-dot characters at the end, so "a.tar.gz" gives "gz" and a
            // name with no dot comes back whole.
            var pattern = "[^.]+$";
            return Regex.Match(fileName, pattern).Value;
        }

        public static FileextensionsTypes GetDocumentType(string fileExtension)
        {
            if (String.IsNullOrEmpty(fileExtension))
                return FileextensionsTypes.UNK;
            if (fileExtension[0] == '.')
                fileExtension = fileExtension.Substring(1);
            var truFormats = Enum.GetNames(typeof(FileextensionsTypes));
            for (int i = 0, len = truFormats.Length; i < len; i++)
            {
                // Casting the loop index to the enum assumes its values run 0, 1, 2 in declaration
                // order, since GetNames lists names in value order.
                if (String.Compare(fileExtension, truFormats[i], StringComparison.OrdinalIgnoreCase) == 0)
                    return (FileextensionsTypes)i;
            }
            var ext = fileExtension.ToLower();
            switch (ext)
            {
                case "jpe":
                case "jpg":
                    return FileextensionsTypes.JPEG;
                case "tif":
                    return FileextensionsTypes.TIFF;
                case "htm":
                    return FileextensionsTypes.HTML;
            }
            return FileextensionsTypes.UNK;
        }
    }
}
