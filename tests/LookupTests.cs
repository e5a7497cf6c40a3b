/*
 * Starts the local HTTP server from ServiceStandIn once for the test class, sends every WebRequest
 * through it as a proxy, and checks what each Stats lookup method reads from the canned pages for
 * fixed domains. Each test builds its Stats as Program.Main does for a valid URL, then calls one
 * or more Get methods and compares the string fields. The expected values have to agree with the
 * records in sites.txt, which the server loads when Start runs.
 */
using System.Net;
using System.Net.Sockets;
using Web_Stats_Ninja;
using Xunit;

namespace WebStatsNinja.Tests
{
    /// <summary>
    /// Starts the web services stand-in on a free loopback port and makes it the proxy of every
    /// request, as http_proxy does for the example.
    /// </summary>
    public class StandIn
    {
        /// <summary>
        /// xunit builds this fixture once for LookupTests through IClassFixture, so every test in
        /// the class shares one server and one proxy setting.
        /// </summary>
        public StandIn()
        {
            // Binding port 0 lets the operating system choose a free loopback port; stopping the
            // probe releases that port so Start can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Start loads sites.txt and starts the listener before it returns, and only the
            // answering loop runs on the background thread.
            ServiceStandIn.Program.Start(port);
            // DefaultWebProxy applies to the whole process, so a request for any site reaches the
            // local server with the absolute URL, and the server picks its page by the real site's
            // host name.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
        }
    }

    public class LookupTests : IClassFixture<StandIn>
    {
        /// <summary>
        /// The fixture is needed only for what its constructor sets up, so the argument is not
        /// kept.
        /// </summary>
        public LookupTests(StandIn standIn) { }

        /// <summary>
        /// Sets formattedDomain from FormatDomain before any Get method runs, as Main does, but
        /// skips the isValidURL check because every test URL is well formed.
        /// </summary>
        static Stats NewLookup(string url)
        {
            Stats stats = new Stats();
            stats.SetData(url);
            stats.formattedDomain = stats.FormatDomain(stats.domain);
            return stats;
        }

        [Fact]
        public void GetPageRankReadsPageRankAndBacklinksOfEachDomainInARow()
        {
            // More posts than a host's two connections, so each must free its own.
            foreach (string[] site in new[] { new[] { "http://www.example.com", "6", "152,300" },
                new[] { "http://example.org", "4", "18,940" }, new[] { "http://example.net", "3", "5,602" } })
            {
                // A fresh Stats for each site keeps one domain's results from carrying into the
                // next.
                Stats stats = NewLookup(site[0]);
                stats.GetPageRank();
                // Values are compared as the page shows them, with thousands separators kept, for
                // example "152,300".
                Assert.Equal(site[1], stats.pageRank);
                Assert.Equal(site[2], stats.backlinks);
            }
        }

        [Fact]
        public void GetAlexaRankReadsTheTrafficRank()
        {
            Stats stats = NewLookup("http://www.example.com");
            stats.GetAlexaRank();
            Assert.Equal("4,512", stats.alexaRank);
        }

        [Fact]
        public void GetCubeValueReadsRevenueWorthHostAndRegistrar()
        {
            Stats stats = NewLookup("http://www.example.com");
            stats.GetCubeValue();
            Assert.Equal("$310.25", stats.cubeRevenue);
            Assert.Equal("$226,482.50", stats.cubeValue);
            Assert.Equal("192.0.2.10", stats.hostIP);
            Assert.Equal("EXAMPLE-REGISTRAR-INC.", stats.registrar);
        }

        [Fact]
        public void GetCompeteRankReadsRankAndVisitors()
        {
            Stats stats = NewLookup("http://www.example.com");
            stats.GetCompeteRank();
            Assert.Equal("3,871", stats.competeRank);
            Assert.Equal("1,204,556", stats.monthlyVisits);
        }

        [Fact]
        public void GetTopQueriesReadsQueriesAndUpAndDownstreamSites()
        {
            Stats stats = NewLookup("http://www.example.com");
            stats.GetTopQueries();
            Assert.Equal("domains,example,sample-site,test-page,placeholder", stats.topQueries);
            Assert.Equal("search.example,news.example,mail.example,blog.example,wiki.example", stats.topUpstream);
            Assert.Equal("shop.example,video.example,maps.example,docs.example,forum.example", stats.topDownstream);

            // Fewer than five entries leave the last slots empty.
            stats = NewLookup("http://example.net");
            stats.GetTopQueries();
            // Three queries fill the first three of five comma-joined slots, so the expected text
            // ends in two empty slots: "hosting,network,servers,,".
            Assert.Equal("hosting,network,servers,,", stats.topQueries);
            Assert.Equal("forum.example,search.example,tech.example,,", stats.topUpstream);
            Assert.Equal("status.example,search.example,,,", stats.topDownstream);
        }

        [Fact]
        public void ADomainWithoutDataGivesError()
        {
            // unknown-site.com has no record, so the page rank post gets a "No data" page with
            // status 200 while the other lookups get 404; the test expects "error" in all nine
            // fields in both cases.
            Stats stats = NewLookup("http://unknown-site.com");
            stats.GetPageRank();
            stats.GetAlexaRank();
            stats.GetCubeValue();
            stats.GetCompeteRank();
            Assert.All(new[] { stats.pageRank, stats.backlinks, stats.alexaRank, stats.cubeRevenue, stats.cubeValue,
                stats.hostIP, stats.registrar, stats.competeRank, stats.monthlyVisits }, field => Assert.Equal("error", field));
        }

        [Fact]
        public void GetTopQueriesReportsAFailedFirstRequestInTopQueriesOnly()
        {
            Stats stats = NewLookup("http://unknown-site.com");
            stats.GetTopQueries();
            // The test expects GetTopQueries to leave competeRank and monthlyVisits as SetData
            // cleared them, and to write "error" followed by five empty slots, six entries in all,
            // into topQueries and topUpstream.
            Assert.Equal("", stats.competeRank);
            Assert.Equal("", stats.monthlyVisits);
            Assert.Equal("error,,,,,", stats.topQueries);
            Assert.Equal("error,,,,,", stats.topUpstream);
        }
    }
}
