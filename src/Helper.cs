using System;

namespace BGAHelperLib
{
    public class Helper
    {
        public static string GetHostFromUrl(string strUrl)
        {
            string host = "";
            // A null strUrl throws here; only the empty string returns "".
            if (strUrl.Length == 0)
                return host;

            if (!strUrl.Contains(Uri.UriSchemeHttp+"://") && !strUrl.Contains(Uri.UriSchemeHttps + "://"))
                strUrl = Uri.UriSchemeHttp + "://" + strUrl;
            try
            {
                Uri uri = new Uri(strUrl);
                host = uri.Host.ToLower();
            }
            catch (Exception)
            { }
            return host;
        }

        /// <summary>
        /// UTC date as yyyy-MM-dd, e.g. 2024-03-05 for March 5.
        /// </summary>
        public static string GetCurrentDate()
        {
            DateTime now = DateTime.UtcNow;
            string mon = "";
            string day = "";
            if (now.Month < 10)
            {
                mon = "0" + now.Month.ToString();
            }
            else
            {
                mon = now.Month.ToString();
            }
            if (now.Day < 10)
            {
                day = "0" + now.Day.ToString();
            }
            else
            {
                day = now.Day.ToString();
            }
            return now.Year.ToString() + "-" + mon + "-" + day;
        }
        /// <summary>
        /// UTC time as HH:mm:ss:fff with a colon before the milliseconds, matching the format used
        /// in AddBingService, e.g. 09:04:07:045.
        /// </summary>
        public static string GetCurrentTime()
        {
            DateTime now = DateTime.UtcNow;
            string hour = "";
            string min = "";
            string sec = "";
            string mill = "";
            if (now.Hour < 10)
            {
                hour = "0" + now.Hour.ToString();
            }
            else
            {
                hour = now.Hour.ToString();
            }
            if (now.Minute < 10)
            {
                min = "0" + now.Minute.ToString();
            }
            else
            {
                min = now.Minute.ToString();
            }

            if (now.Second < 10)
            {
                sec = "0" + now.Second.ToString();
            }
            else
            {
                sec = now.Second.ToString();
            }
            if (now.Millisecond > 99)
            {
                mill = now.Millisecond.ToString();
            }
            else if (now.Millisecond > 9)
            {
                mill = "0" + now.Millisecond.ToString();
            }
            else if (now.Millisecond < 10)
            {
                mill = "00" + now.Millisecond.ToString();
            }
            else
            {
                mill = now.Millisecond.ToString();
            }
            return hour + ":" + min + ":" + sec + ":" + mill;
        }
    }
}
