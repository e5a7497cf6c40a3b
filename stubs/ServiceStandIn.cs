// Stand-in for the five web services that Stats reads (the page rank lookup, the traffic rank
// search, the site value page, the site analytics page and the site info and clickstream pages),
// which can't be reached here. It is an HTTP server on this machine that the code reaches as its
// proxy: each page is rendered from the record of the requested domain in sites.txt, in the
// markup that Stats.cs parses. Run: mono ServiceStandIn.exe PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ServiceStandIn
{
    public class Program
    {
        static Dictionary<string, string[]> sites = new Dictionary<string, string[]>();

        static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("Stand-in listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Loads sites.txt, whose fields are named at its top, and answers requests on a
        /// background thread.
        /// </summary>
        public static void Start(int port)
        {
            foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sites.txt")))
            {
                if (line.Trim() != "" && !line.StartsWith("#"))
                {
                    string[] fields = line.Split('\t');
                    sites[fields[0]] = fields;
                }
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    Answer(listener.GetContext());
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        static void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string host = request.Url.Host;
            string path = request.Url.AbsolutePath;
            string page = null;
            string[] site;

            if (request.HttpMethod == "POST" && host == "www.whoislookup.co" && path == "/pr/pagerank.php")
            {
                string body = new StreamReader(request.InputStream).ReadToEnd();
                string domain = body.StartsWith("uri=") ? body.Substring(4) : "";
                page = sites.TryGetValue(domain.ToLower().Replace("http://", "").Replace("www.", ""), out site)
                    ? "<html><body><table><tr><td>Google Pagerank:&nbsp;&nbsp;</td><td nowrap><b>" + site[1] + "</b></td></tr>" +
                      "<tr><td>Yahoo Backlinks:&nbsp;&nbsp;</td><td nowrap colspan=2><b>" + site[2] + "</b></td></tr></table></body></html>"
                    : "<html><body><p>No data for this site.</p></body></html>";
            }
            else if (host == "www.alexa.com" && path == "/search" && sites.TryGetValue(request.QueryString["q"] ?? "", out site))
            {
                page = "<html><body><span class=\"label\">Alexa Traffic Rank:</span>\n" +
                    "<a href=\"/siteinfo/" + site[0] + "#trafficstats\">" + site[3] + "</a></body></html>";
            }
            else if (host == "www.cubestat.com" && path.StartsWith("/www.") && sites.TryGetValue(path.Substring(5), out site))
            {
                page = "<html><body><p>Daily Ads Revenue: <span class=\"style1\">" + site[4] + "</span></p>\n" +
                    "<p>Website Worth: <span class=\"style1\">" + site[5] + "</span></p>\n" +
                    "<p><strong>Host IP:</strong> <span class=\"style7\">" + site[6] + "</span></p>\n" +
                    "<p><strong>ICANN Registrar:</strong> <span class=\"style7\">" + site[7] + "</span></p></body></html>";
            }
            else if (host == "siteanalytics.compete.com" && sites.TryGetValue(path.Substring(1), out site))
            {
                page = "<html><body>\n" + Metric("Compete Rank", "q6", site[8]) + "\n" + Metric("Unique Visitors", "q5", site[9]) + "\n</body></html>";
            }
            else if (host == "www.alexa.com" && path.StartsWith("/siteinfo/") && sites.TryGetValue(path.Substring(10), out site))
            {
                page = "<html><head><script>var clickstreamSnippet = \"clickstream/" + site[0] + "\";</script></head><body><ul>\n";
                foreach (string query in site[10].Split(','))
                {
                    page += "<li><span class=\"searchLink\" p=\"promokey\" r=\"site_siteinfo\" s=\"" + site[0] + "\">" + query + "</span></li>\n";
                }
                page += "</ul></body></html>";
            }
            else if (host == "www.alexa.com" && path.StartsWith("/clickstream/") && sites.TryGetValue(path.Substring(13), out site))
            {
                page = "<html><body><h3>Upstream Sites</h3>\n" + SiteTable(site[11]) + "<h3>Downstream Sites</h3>\n" + SiteTable(site[12]) + "</body></html>";
            }

            context.Response.StatusCode = page == null ? 404 : 200;
            byte[] bytes = Encoding.UTF8.GetBytes(page ?? "Not Found");
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static string Metric(string name, string help, string value)
        {
            return "<div class=\"metric\"><div class=\"metric-head\"><div class=\"metric-title\">" + name + "</div>" +
                "<div class=\"chart-help popup-help " + help + "\"></div><div class=\"metric-actions\"><div class=\"chart-compare\"></div>" +
                "<div class=\"chart-delete\"></div></div></div><div class=\"number value\">" + value + "</div></div>";
        }

        static string SiteTable(string list)
        {
            string table = "<table>\n";
            foreach (string name in list.Split(','))
            {
                table += "<tr><td><a href=\"/siteinfo/" + name + "\">" + name + "</a></td></tr>\n";
            }
            return table + "</table>\n";
        }
    }
}
