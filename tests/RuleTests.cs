/*
 * Checks the error paths of the request classes, the size-unit arithmetic and the migration that
 * removes an old install layout. These tests rest on the same portal and per-test setup as
 * JobTests.
 */
using System;
using System.Data.SqlTypes;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using selbevia.hub.Api.Implementation;
using selbevia.hub.Lib;
using selbevia.hub.Lib.Dto;
using selbevia.hub.Model;
using Xunit;

namespace selbevia.hub.Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests : LauncherTest
    {
        public RuleTests(PortalFixture portal) : base(portal)
        {
        }

        [Fact]
        public async Task ServerRequestThrowsOnAnErrorStatus()
        {
            // A 404 from the portal must come back as an HttpException that carries both the
            // status code and the server's message text.
            var error = await Assert.ThrowsAsync<HttpException>(() => Api.Api.GetVersion("9.9.9").Request());
            Assert.Equal(404, error.GetHttpCode());
            Assert.Equal("Version 9.9.9 not found", error.Message);

            // A HEAD answer has no body to read the server's error from.
            var unknown = await Assert.ThrowsAsync<Exception>(() => new ServerRequest<INullable>(Api.Api.SERVER_URL + "files/none.bundle").Method(HttpMethod.Head).Request());
            // Without a body to read, the request must fall back to its fixed generic message.
            Assert.Equal("Необработанная ошибка", unknown.Message);
        }

        [Fact]
        public async Task ServerRequestJsonRefusesABodyThatParsesToNull()
        {
            // No payload is set on the request, and the call must end in an ApiError with
            // StatusCode -1 instead of returning null.
            var request = new ServerRequestJson<SubscribeDto, INullable>(Api.Api.API_URL + "mailing/subscribers").Method(HttpMethod.Post);

            var error = await Assert.ThrowsAsync<ApiError>(() => request.Request());
            Assert.Equal(-1, error.StatusCode);
        }

        [Fact]
        public async Task ServerRequestJsonWithCacheGivesNullWithNeitherServerNorCache()
        {
            // Port 1 on localhost is expected to be closed, and the Guid makes a URL that has
            // never been cached, so neither source can answer and Request must return null instead
            // of throwing.
            var request = new ServerRequestJsonWithCache<INullable, SummaryVersionDto>("http://127.0.0.1:1/" + Guid.NewGuid());

            Assert.Null(await request.Request());
        }

        [Fact]
        public void UnitInformationChoosesTheUnitAndConverts()
        {
            // 512 bytes stay in Byte while 513 move to Kb, so the switch lies just above 512.
            Assert.Equal(UnitInformation.Unit.Byte, new UnitInformation(512).GetMinUnit());
            Assert.Equal(UnitInformation.Unit.Kb, new UnitInformation(513).GetMinUnit());
            Assert.Equal(UnitInformation.Unit.Gb, new UnitInformation(UnitInformation.Unit.Gb, 3).GetMinUnit());
            // 3 Gb is 3·1024³ = 3221225472 bytes. 1536 bytes is 1536/1024 = 1.5 Kb, and 2 Mb is
            // 2·1024 = 2048 Kb.
            Assert.Equal(3L * 1024 * 1024 * 1024, new UnitInformation(UnitInformation.Unit.Gb, 3).Byte);
            Assert.Equal(1.5, new UnitInformation(1536).Kb);
            Assert.Equal(2048, UnitInformation.Convert(UnitInformation.Unit.Mb, UnitInformation.Unit.Kb, 2));
        }

        [Fact]
        public async Task MigrationDeletesAnInstallWithTheOldDataFolder()
        {
            // An install folder holding "DralaRio Standalone_Data" must make Initialize delete the
            // whole install folder.
            Directory.CreateDirectory(Path.Combine(installPath, "DralaRio Standalone_Data"));
            var deleted = new TaskCompletionSource<bool>();
            // Signals once an initialization notification finds the folder gone. The handler is
            // removed in finally because VersionManager.Instance is shared by later tests.
            Action<VersionManager> onInitialized = manager =>
            {
                if (!Directory.Exists(installPath)) deleted.TrySetResult(true);
            };
            VersionManager.Instance.onInitialized += onInitialized;
            try
            {
                await VersionManager.Instance.Initialize();
                // Assert.Same checks that the deletion signal, not the 10 s delay, finished first.
                Assert.Same(deleted.Task, await Task.WhenAny(deleted.Task, Task.Delay(10000)));
            }
            finally
            {
                VersionManager.Instance.onInitialized -= onInitialized;
            }
        }
    }
}
