/*
 * Gathers ranking and traffic figures for one domain by fetching pages from several public web
 * services and cutting values out of their HTML. A caller first calls SetData, which trims the
 * domain and blanks every result field. Each Get method then fetches one or two pages and writes
 * what it finds into the public string fields, using "error" where a request fails or a marker
 * isn't found. GetPageRank posts the trimmed domain, while the other lookups build their URLs from
 * formattedDomain, which SetData leaves untouched, so it must be assigned first. BadDomain and the
 * static isValidURL cover input that isn't a usable address.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Web_Stats_Ninja
{
    public class Stats
	{

        #region Variables

        public string result = "";

        /// <summary>
        /// domain is the trimmed input from SetData and goes to GetPageRank as typed;
        /// formattedDomain is read by every other lookup.
        /// </summary>
        public string domain = "";
        public string formattedDomain = "";

        /// <summary>
        /// Result fields hold the extracted text: "" after SetData, "error" after a failed lookup,
        /// or "Invalid Domain" after BadDomain.
        /// </summary>
        public string pageRank = "";
        public string alexaRank = "";
        public string backlinks = "";

        public string cubeValue = "";
        public string cubeRevenue = "";
        public string hostIP = "";
        public string registrar = "";

        public string monthlyVisits = "";
        public string competeRank = "";

        /// <summary>
        /// These three are comma lists that GetTopQueries builds with +=, so they depend on SetData
        /// having emptied them; a second call without SetData appends a new list onto the old one.
        /// </summary>
        public string topQueries = "";
        public string topUpstream = "";
        public string topDownstream = "";

        #endregion

        #region Main Functions

        /// <summary>
        /// currentDomain must not be null, because Trim is called on it directly.
        /// </summary>
        public void SetData(string currentDomain)
        {
            result = "";
            domain = currentDomain.Trim();

            pageRank = "";
            alexaRank = "";
            backlinks = "";

            cubeValue = "";
            cubeRevenue = "";
            hostIP = "";
            registrar = "";

            monthlyVisits = "";
            competeRank = "";

            topQueries = "";
            topUpstream = "";
            topDownstream = "";
        }

        /// <summary>
        /// Sends parameters as a form-urlencoded POST body and returns the trimmed response text.
        /// On a WebException it shows a message box and returns null. ASCII encoding turns any
        /// non-ASCII character into '?'.
        /// </summary>
        private string HttpPost(string uri, string parameters)
        {
            // parameters: name1=value1&name2=value2	
            WebRequest webRequest = System.Net.WebRequest.Create(uri);

            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.Method = "POST";
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(parameters);
            Stream os = null;
            try
            { // send the Post
                // ContentLength has to be set before GetRequestStream is called, because the body
                // length is fixed once the stream is open.
                webRequest.ContentLength = bytes.Length;   //Count bytes to send
                os = webRequest.GetRequestStream();
                os.Write(bytes, 0, bytes.Length);         //Send it
            }
            catch (WebException ex)
            {
                MessageBox.Show(ex.Message, "HttpPost: Request error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            finally
            {
                // This runs on the error path too, so the request stream is closed even when null
                // is returned.
                if (os != null)
                {
                    os.Close();
                }
            }

            try
            { // get the response
                WebResponse webResponse = webRequest.GetResponse();
                if (webResponse == null)
                { return null; }
                StreamReader sr = new StreamReader(webResponse.GetResponseStream());
                string response = sr.ReadToEnd().Trim();
                // Closed as the lookups below close theirs, so the connection is free for the next post.
                webResponse.Close();
                return response;
            }
            catch (WebException ex)
            {
                MessageBox.Show(ex.Message, "HttpPost: Response error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Reached only after a response error has been shown.
            return null;
        }

        public string FormatDomain(string domainToFormat)
        {
            return domainToFormat.ToLower().Replace("http://", "").Replace("www.", "");
        }
        #endregion

        #region Data Extractions

        public void GetPageRank()
        {
            int i = 0;
            int j = 0;

            // The domain is concatenated into the body without URL encoding.
            string page = HttpPost("http://www.whoislookup.co/pr/pagerank.php", "uri=" + domain);
            if (page == null)
            {
                // A failed post becomes an empty page, so both searches below miss and both fields
                // become "error".
                page = "";
            }

            //Gets the pagerank
            i = page.IndexOf("Google Pagerank:&nbsp;&nbsp;</td><td nowrap><b>");
            // The test is i > 0, so a marker found at index 0 also counts as a miss.
            if (i > 0)
            {
                j = page.IndexOf("</b>", i);
                // 47 is the marker's length, so the value starts just after it and runs to the
                // next "</b>".
                pageRank = page.Substring(i + 47, j - i - 47).Trim();
            }
            else
            {
                pageRank = "error";
            }

            //Gets Yahoo backlinks
            i = page.IndexOf("Yahoo Backlinks:&nbsp;&nbsp;</td><td nowrap colspan=2><b>");
            if (i > 0)
            {
                j = page.IndexOf("</b>", i);
                // 57 is the length of the backlinks marker, used the same way as the 47 above.
                backlinks = page.Substring(i + 57, j - i - 57).Trim();
            }
            else
            {
                backlinks = "error";
            }
        }

        /// <summary>
        /// Fetches the search page for formattedDomain and reads the number from the traffic rank
        /// link, which embeds the domain itself.
        /// </summary>
        public void GetAlexaRank()
        {
            int i = 0;
            int j = 0;

            string page = "";
            try
            {
                System.Net.HttpWebRequest wrequest;
                System.Net.HttpWebResponse wresponse;
                StreamReader sr;

                wrequest = (HttpWebRequest)System.Net.WebRequest.Create("http://www.alexa.com/search?q=" + formattedDomain);
                wrequest.UserAgent = ".NET Framework/2.0";  //It needs this to work... grr...
                wrequest.Referer = "http://www.alexa.com";
                wresponse = (HttpWebResponse)wrequest.GetResponse();
                sr = new StreamReader(wresponse.GetResponseStream());

                page = sr.ReadToEnd() + "\n";

                wresponse.Close();
            }
            catch {
                // page stays "", so the search below misses and writes "error" again.
                alexaRank = "error";
            }

            i = page.IndexOf("Alexa Traffic Rank:</span>\n<a href=\"/siteinfo/" + formattedDomain + "#trafficstats\">");
            if (i > 0)
            {
                j = page.IndexOf("</a>", i);
                // The fixed parts of the marker are 61 characters, plus the domain, for example 61
                // + 11 = 72 for "example.com".
                alexaRank = page.Substring(i + (61 + formattedDomain.Length), j - i - (61 + formattedDomain.Length)).Trim();
            }
            else
            {
                alexaRank = "error";
            }

        }

        public void GetCubeValue()
        {
            int i = 0;
            int j = 0;
            string page = "";
            try
            {

                System.Net.HttpWebRequest wrequest;
                System.Net.HttpWebResponse wresponse;
                StreamReader sr;

                wrequest = (HttpWebRequest)System.Net.WebRequest.Create("http://www.cubestat.com/www." + formattedDomain);
                wrequest.UserAgent = ".NET Framework/2.0";  //It needs this to work... grr...
                wrequest.Referer = "http://www.cubestat.com";
                wresponse = (HttpWebResponse)wrequest.GetResponse();
                sr = new StreamReader(wresponse.GetResponseStream());

                page = sr.ReadToEnd() + "\n";

                wresponse.Close();
            }
            catch {
				// All four fields are set here, but the empty page also makes each search below
				// miss, giving the same result.
				cubeRevenue = "error";
                cubeValue = "error";
                hostIP = "error";
                registrar = "error";
            }

            // Removing every space is why the markers below are written without spaces
            // ("DailyAdsRevenue", "spanclass"), and it also strips any spaces inside the extracted
            // values.
            string compressedPage = page.Replace(" ", "");

            //Get Avg Daily Revenue
            i = compressedPage.IndexOf("DailyAdsRevenue:<spanclass=\"style1\">");
            if (i > 0)
            {
                j = compressedPage.IndexOf("</span>", i);
                // 36 is the length of the revenue marker; the value runs up to the next "</span>".
                cubeRevenue = compressedPage.Substring(i + 36, j - i - 36).Trim();
            }
            else
            {
                cubeRevenue = "error";
            }

            //Get Est Website Worth
            i = compressedPage.IndexOf("WebsiteWorth:<spanclass=\"style1\">");

            if (i > 0)
            {
                j = compressedPage.IndexOf("</span>", i);
                // 33 is the length of the worth marker.
                cubeValue = compressedPage.Substring(i + 33, j - i - 33).Trim();
            }
            else
            {
                cubeValue = "error";
            }

            //Get Host IP
            i = compressedPage.IndexOf("<strong>HostIP:</strong><spanclass=\"style7\">");

            if (i > 0)
            {
                j = compressedPage.IndexOf("</span>", i);
                // 44 is the length of the host IP marker.
                hostIP = compressedPage.Substring(i + 44, j - i - 44).Trim();
            }
            else
            {
                hostIP = "error";
            }

            //Get Registrar
            i = compressedPage.IndexOf("<strong>ICANNRegistrar:</strong><spanclass=\"style7\">");

            if (i > 0)
            {
                j = compressedPage.IndexOf("</span>", i);
                // 52 is the length of the registrar marker.
                registrar = compressedPage.Substring(i + 52, j - i - 52).Trim();
            }
            else
            {
                registrar = "error";
            }

        }

        public void GetCompeteRank()
        {
            int i = 0;
            int j = 0;
            string page = "";

            try
            {
                System.Net.HttpWebRequest wrequest;
                System.Net.HttpWebResponse wresponse;
                StreamReader sr;

                wrequest = (HttpWebRequest)System.Net.WebRequest.Create("http://siteanalytics.compete.com/" + formattedDomain);
                wrequest.UserAgent = ".NET Framework/2.0";  //It needs this to work... grr...
                wrequest.Referer = "http://www.compete.com";
                wresponse = (HttpWebResponse)wrequest.GetResponse();
                sr = new StreamReader(wresponse.GetResponseStream());

                page = sr.ReadToEnd() + "\n";

                wresponse.Close();
            }
            catch {
                competeRank = "error";
                monthlyVisits = "error";
            }

            // Spaces and line breaks are all removed, so each marker is one unbroken run of HTML
            // text.
            string compressedPage = page.Replace(" ","").Replace("\n","").Replace("\r","").Replace(Environment.NewLine,"");


            // Each value is read from just past query.Length to the next "</div>", so the marker
            // text here must match the compressed page exactly.
            string query = "CompeteRank</div><divclass=\"chart-helppopup-helpq6\"></div><divclass=\"metric-actions\"><divclass=\"chart-compare\"></div><divclass=\"chart-delete\"></div></div></div><divclass=\"numbervalue\">";
            i = compressedPage.IndexOf(query);
            if (i > 0)
            {
               j = compressedPage.IndexOf("</div>",i + query.Length);
               competeRank = compressedPage.Substring(i + query.Length,j - i - query.Length).Trim();
            }
            else
            {
                competeRank = "error";
            }

            query = "UniqueVisitors</div><divclass=\"chart-helppopup-helpq5\"></div><divclass=\"metric-actions\"><divclass=\"chart-compare\"></div><divclass=\"chart-delete\"></div></div></div><divclass=\"numbervalue\">";
            i = compressedPage.IndexOf(query);

            if (i > 0)
            {
                j = compressedPage.IndexOf("</div>", i + query.Length);
                monthlyVisits = compressedPage.Substring(i + query.Length, j - i - query.Length).Trim();
            }
            else
            {
                monthlyVisits = "error";
            }


        }

        /// <summary>
        /// Makes two requests in sequence. The siteinfo page gives up to five search queries and a
        /// clickstream link. The page behind that link gives up to five upstream and five
        /// downstream sites, each stored as a five-slot comma list.
        /// </summary>
        public void GetTopQueries()
        {
            int i = 0;
            int j = 0;
            string page = "";
            
             try
             {
                 System.Net.HttpWebRequest wrequest;
                 System.Net.HttpWebResponse wresponse;
                 StreamReader sr;

                 wrequest = (HttpWebRequest)System.Net.WebRequest.Create("http://www.alexa.com/siteinfo/" + formattedDomain);
                 wrequest.UserAgent = ".NET Framework/2.0";  //It needs this to work... grr...
                 wrequest.Referer = "http://www.alexa.com";
                 wresponse = (HttpWebResponse)wrequest.GetResponse();
                 sr = new StreamReader(wresponse.GetResponseStream());

                 page = sr.ReadToEnd() + "\n";

                 wresponse.Close();
             }
             catch {
                 // The loop below still runs on the empty page and appends five commas, so this
                 // field ends up as "error,,,,,".
                 topQueries = "error";
             }

             string compressedPage = page.Replace(" ", "").Replace("\n", "").Replace("\r", "").Replace(Environment.NewLine, "");

             // The query links carry the looked-up domain, as the traffic rank link does.
             string query = "<spanclass=\"searchLink\"p=\"promokey\"r=\"site_siteinfo\"s=\"" + formattedDomain + "\">";
             string separator = ",";
             // The first hit is added without a separator and later hits with ","; a miss adds ","
             // alone. With hits A and B the result is "A,B,,,".
             for (int k = 1; k <= 5; k++)
             {
                 // Searching from i + 1 moves past the previous match, so each pass finds the next
                 // occurrence; an empty page is searched from 0, as it has no position 1. After a
                 // miss i stays -1, so the search doesn't start over and repeat an entry.
                 i = i < 0 ? i : compressedPage.IndexOf(query, Math.Min(i + 1, compressedPage.Length));
                 if (k == 1)
                 {
                     separator = "";
                 }
                 else
                 {
                     separator = ",";
                 }
                 if (i > 0)
                 {
                     j = compressedPage.IndexOf("</span>", i + query.Length);
                     // Each query text runs from the end of the marker to the next "</span>".
                     topQueries += separator + compressedPage.Substring(i + query.Length, j - i - query.Length).Trim();
                 }
                 else
                 {
                     topQueries += ",";
                 }
             }

            // -----end of query retrieval-----

             i = 0;
             query = "varclickstreamSnippet=\"";
             // The link is the quoted value of a script variable, taken up to the closing "\";".
             i = compressedPage.IndexOf(query);
             string siteClickstreamLink = "";
             if (i > 0)
             {
                j = compressedPage.IndexOf("\";", i + query.Length);
                siteClickstreamLink = compressedPage.Substring(i + query.Length, j - i - query.Length).Trim();
             } else {
                // With no link found, the second request goes to the site root.
                siteClickstreamLink = "";
             }

             try
             {
                 System.Net.HttpWebRequest wrequest;
                 System.Net.HttpWebResponse wresponse;
                 StreamReader sr;

                 wrequest = (HttpWebRequest)System.Net.WebRequest.Create("http://www.alexa.com/" + siteClickstreamLink);
                 wrequest.UserAgent = ".NET Framework/2.0";  //It needs this to work... grr...
                 wrequest.Referer = "http://www.alexa.com";
                 wresponse = (HttpWebResponse)wrequest.GetResponse();
                 sr = new StreamReader(wresponse.GetResponseStream());

                 // If this request fails, page keeps the siteinfo text from the first fetch, and
                 // that text is what gets searched for the sections below.
                 page = sr.ReadToEnd() + "\n";

                 wresponse.Close();
             }
             catch {
                 topUpstream = "error";
                 topDownstream = "error";
             }

             compressedPage = page.Replace(" ", "").Replace("\n", "").Replace("\r", "").Replace(Environment.NewLine, "");

             string upstreamPage = "";
             string downstreamPage = "";
             i = 0;
             query = "<h3>UpstreamSites</h3>";
             i = compressedPage.IndexOf(query);
             // The upstream section is the text between the upstream heading and the downstream
             // heading.
             if (i >= 0)
             {
                 j = compressedPage.IndexOf("<h3>DownstreamSites</h3>", i + query.Length);
                 upstreamPage = compressedPage.Substring(i + query.Length, j - i - query.Length).Trim();
             }
             else
             {
                 upstreamPage = "error";
             }

             query = "<h3>DownstreamSites</h3>";
             i = compressedPage.IndexOf(query);
             if (i > 0)
             {
                 j = compressedPage.IndexOf("</table>", i + query.Length);
                 // The downstream section runs from its heading to the next "</table>".
                 downstreamPage = compressedPage.Substring(i + query.Length, j - i - query.Length).Trim();
             }
             else
             {
                 downstreamPage = "error";
             }

             i = 0;
             query = "<ahref=\"/siteinfo/";
             // Same five-slot comma list as the queries. Each site name is the text between
             // "/siteinfo/" and the closing quote of the link. After a miss i stays -1, as above.
             for (int k = 1; k <= 5; k++)
             {
                 i = i < 0 ? i : upstreamPage.IndexOf(query, i + 1);
                 if (k == 1)
                 {
                     separator = "";
                 }
                 else
                 {
                     separator = ",";
                 }
                 if (i > 0)
                 {
                     j = upstreamPage.IndexOf("\">", i + query.Length);
                     topUpstream += separator + upstreamPage.Substring(i + query.Length, j - i - query.Length).Trim();
                 }
                 else
                 {
                     topUpstream += ",";
                 }
             }

             i = 0;
             query = "<ahref=\"/siteinfo/";
             // Same five-slot scan as the upstream list, over the downstream section.
             for (int k = 1; k <= 5; k++)
             {
                 i = i < 0 ? i : downstreamPage.IndexOf(query, i + 1);
                 if (k == 1)
                 {
                     separator = "";
                 }
                 else
                 {
                     separator = ",";
                 }
                 if (i > 0)
                 {
                     // Each site name runs from the end of "/siteinfo/" to the closing "\">" of
                     // the link.
                     j = downstreamPage.IndexOf("\">", i + query.Length);
                     topDownstream += separator + downstreamPage.Substring(i + query.Length, j - i - query.Length).Trim();
                 }
                 else
                 {
                     topDownstream += ",";
                 }
             }

             i = 0;
        }
        #endregion
        
        #region Validation
        /// <summary>
        /// Overwrites every result field but leaves domain, formattedDomain and result as they are.
        /// </summary>
        public void BadDomain()
        {
            pageRank = "Invalid Domain";
            alexaRank = "Invalid Domain";
            backlinks = "Invalid Domain";

            cubeValue = "Invalid Domain";
            cubeRevenue = "Invalid Domain";
            hostIP = "Invalid Domain";
            registrar = "Invalid Domain";

            monthlyVisits = "Invalid Domain";
            competeRank = "Invalid Domain";

            topQueries = "Invalid Domain";
            topUpstream = "Invalid Domain";
            topDownstream = "Invalid Domain";
        }

        /// <summary>
        /// Returns true for a string that matches the pattern, or for the word "null" in any case
        /// and with surrounding spaces.
        /// </summary>
        public static bool isValidURL(string url)
        {
            string pattern = "^(http|https|ftp)\\://[a-zA-Z0-9\\-\\.]+\\.[a-zA-Z]{1,3}(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\\-\\._\\?\\,\\'/\\\\\\+&amp;%\\$ \\=~])*[^\\.\\,\\)\\(\\s]$";
            Regex reg = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);

            return reg.IsMatch(url) || url.Trim().ToLower() == "null";
        }
        #endregion
	}
}
