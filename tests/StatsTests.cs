/*
 * Tests the parts of Stats that need no network: URL validation, BadDomain marking every result
 * field, and SetData starting a fresh lookup from trimmed input.
 */
using Web_Stats_Ninja;
using Xunit;

namespace WebStatsNinja.Tests
{
    public class StatsTests
    {
        [Fact]
        public void AnInvalidUrlIsRefusedAndMarkedInEveryField()
        {
            Assert.True(Stats.isValidURL("http://www.example.com"));
            Assert.False(Stats.isValidURL("example"));

            Stats stats = new Stats();
            stats.BadDomain();
            Assert.All(new[] { stats.pageRank, stats.alexaRank, stats.backlinks, stats.cubeValue, stats.cubeRevenue,
                stats.hostIP, stats.registrar, stats.monthlyVisits, stats.competeRank, stats.topQueries,
                stats.topUpstream, stats.topDownstream }, field => Assert.Equal("Invalid Domain", field));
        }

        [Fact]
        public void SetDataStartsANewLookupAndFormatDomainStripsTheUrl()
        {
            Stats stats = new Stats();
            stats.BadDomain();
            // The fields are filled first so the test proves that SetData clears them, not that
            // they started out empty.
            stats.result = "earlier";

            stats.SetData("  http://www.Example.com \t");

            Assert.Equal("http://www.Example.com", stats.domain);
            Assert.All(new[] { stats.result, stats.pageRank, stats.alexaRank, stats.backlinks, stats.cubeValue,
                stats.cubeRevenue, stats.hostIP, stats.registrar, stats.monthlyVisits, stats.competeRank,
                stats.topQueries, stats.topUpstream, stats.topDownstream }, field => Assert.Equal("", field));
            Assert.Equal("example.com", stats.FormatDomain(stats.domain));
        }
    }
}
