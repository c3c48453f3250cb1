using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Geo;
using LanraVia.Live.Azure;
using Xunit;

namespace LanraVia.Tests
{
    /// <summary>
    /// Sharing one's own position with the location sharing service, here a server on 127.0.0.1
    /// (HelperWeb.Server).
    /// </summary>
    [Collection("web")]
    public class LocationShareTests
    {
        [Fact]
        public async Task ThePositionIsAddedOnceAndThenUpdatedUnderItsRecord()
        {
            using (var web = new LoopbackWeb(@"{""id"":""rec42"",""name"":""me""}"))
            {
                var client = new AzureRestClient();
                var results = new List<AzureResult>();

                await client.ShareMyLocation("", new Coordinate(50.1, 7.2), "me", "key1", results.Add, "hello");
                Assert.Equal(new[] { false, true }, results.ConvertAll(r => r.Done));
                Assert.True(results[1].Ok);
                Assert.Equal("rec42", results[1].NewRecordId);

                results.Clear();
                await client.ShareMyLocation("rec42", new Coordinate(50.2, 7.3), "me", "key1", results.Add, "later");
                Assert.True(results[1].Ok);
                Assert.Null(results[1].NewRecordId);
                Assert.Equal(new[] { "/tables/LocationRecord", "/tables/LocationRecord/rec42" }, web.Requests);
            }
        }

        [Fact]
        public async Task ARefusedShareEndsNotOkWithTheServersAnswer()
        {
            using (var web = new LoopbackWeb("", 403))
            {
                var results = new List<AzureResult>();
                await new AzureRestClient().ShareMyLocation("", new Coordinate(50.1, 7.2), "me", "key1", results.Add, "");
                Assert.True(results[1].Done);
                Assert.False(results[1].Ok);
                Assert.StartsWith("403", results[1].Status);
                Assert.Null(results[1].NewRecordId);
            }
        }
    }
}
