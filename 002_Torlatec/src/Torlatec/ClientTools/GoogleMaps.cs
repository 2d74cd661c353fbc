/*
 * Asks the Google Maps Distance Matrix web service for the driving distance between two free-text
 * addresses. GetDistance cleans and URL-encodes both addresses, builds the request URL, downloads
 * the reply through FileGetContents and passes the text to UtilFunctions.GetDistance with the
 * requested number of decimals.
 */
using System;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;
using Torlatec.ClientTools.Util;

namespace Torlatec.ClientTools
{
    public static class GoogleMaps
    {
        public static double GetDistance(string fromAddress, string toAddress, bool avoidFerries = true, int decimals = 1)
        {
            string Key = "YOUR_GOOGLE_MAPS_API_KEY";

            const string Gurl = "https://maps.googleapis.com/maps/api/distancematrix/json?&origins=";

            // Ampersands are dropped before escaping, then escaped tab, line feed, carriage return
            // and space become '+', so "Main St\tNo 5" is sent as "Main+St+No+5".
            fromAddress = Uri.EscapeDataString(System.Text.RegularExpressions.Regex.Replace(fromAddress, "&", ""));
            fromAddress = System.Text.RegularExpressions.Regex.Replace(fromAddress, "%09|%0A|%0D|%20", "+");
            toAddress = Uri.EscapeDataString(System.Text.RegularExpressions.Regex.Replace(toAddress, "&", ""));
            toAddress = System.Text.RegularExpressions.Regex.Replace(toAddress, "%09|%0A|%0D|%20", "+");
            // An address that ends up empty yields 0 without any request.
            if (fromAddress == string.Empty || toAddress == string.Empty)
                return 0;

            string newURL = string.Format("{0}{1}&destinations={2}&mode=driving{3}&key={4}", Gurl, fromAddress, toAddress, avoidFerries ? "&avoid=ferries" : string.Empty, Key);

            string response = FileGetContents(newURL);

            return UtilFunctions.GetDistance(response, decimals);
        }

        /// <summary>
        /// Any download failure returns null instead of throwing; the body is decoded as ASCII.
        /// </summary>
        static string FileGetContents(string fileName)
        {
            string sContents = string.Empty;
            try
            {
                using (WebClient webclient = new WebClient())
                {
                    byte[] data = webclient.DownloadData(fileName);
                    sContents = System.Text.Encoding.ASCII.GetString(data);
                }
            }
            catch
            {
                return null;
            }
            return sContents;
        }
    }
}
