using System;

namespace Web_Stats_Ninja
{
    class Program
    {
        /// <summary>
        /// Looks up each URL given on the command line the way the comments in Stats.cs ask of
        /// its caller, and prints every result field.
        /// </summary>
        static void Main(string[] args)
        {
            Stats stats = new Stats();

            foreach (string url in args)
            {
                // A new lookup each time, so results from earlier domains don't pile up.
                stats.SetData(url);

                if (!Stats.isValidURL(stats.domain))
                {
                    stats.BadDomain();
                }
                else
                {
                    stats.formattedDomain = stats.FormatDomain(stats.domain);
                    stats.GetPageRank();
                    stats.GetAlexaRank();
                    stats.GetCubeValue();
                    stats.GetCompeteRank();
                    stats.GetTopQueries();
                }

                Console.WriteLine("Domain: " + stats.domain);
                Console.WriteLine("Page Rank: " + stats.pageRank);
                Console.WriteLine("Backlinks: " + stats.backlinks);
                Console.WriteLine("Traffic Rank: " + stats.alexaRank);
                Console.WriteLine("Daily Ads Revenue: " + stats.cubeRevenue);
                Console.WriteLine("Website Worth: " + stats.cubeValue);
                Console.WriteLine("Host IP: " + stats.hostIP);
                Console.WriteLine("Registrar: " + stats.registrar);
                Console.WriteLine("Compete Rank: " + stats.competeRank);
                Console.WriteLine("Monthly Visitors: " + stats.monthlyVisits);
                Console.WriteLine("Top Queries: " + stats.topQueries);
                Console.WriteLine("Top Upstream Sites: " + stats.topUpstream);
                Console.WriteLine("Top Downstream Sites: " + stats.topDownstream);
                Console.WriteLine();
            }
        }
    }
}
