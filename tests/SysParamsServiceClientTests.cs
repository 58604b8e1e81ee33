using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GALREVAN.Dictionary.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GALREVAN.Dictionary.SysParams.Client.Tests
{
    /// <summary>
    /// One test per client call, against the in-process service stand-in.
    /// </summary>
    public class SysParamsServiceClientTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture _fixture;
        private readonly ISysParamsServiceClient _client;
        /// <summary>
        /// New per test, which keeps one test's parameters out of another's lists and lookups.
        /// </summary>
        private readonly Guid _applicationId = Guid.NewGuid();

        public SysParamsServiceClientTests(ServiceFixture fixture)
        {
            _fixture = fixture;
            // Each test resolves its client from a new scope of the shared container.
            _client = fixture.Services.CreateScope().ServiceProvider.GetRequiredService<ISysParamsServiceClient>();
        }

        /// <summary>
        /// Data! assumes the create succeeded, so a failed create surfaces as a null reference
        /// here.
        /// </summary>
        private async Task<SysParamModel> Create(string category, string key, string value)
            => (await _client.CreateSystemParameter(_applicationId, new SysParamRequestModel { Category = category, Key = key, Value = value })).Data!;

        [Fact]
        public async Task Create_ReturnsTheParameterWithANewId()
        {
            var created = await Create("mail", "host", "smtp.local");

            Assert.NotEqual(Guid.Empty, created.Id);
            Assert.Equal(("mail", "host", "smtp.local"), (created.Category, created.Key, created.Value));
        }

        [Fact]
        public async Task GetSystemParameters_ReturnsTheRequestedPage()
        {
            await Create("c", "k1", "v1");
            await Create("c", "k2", "v2");
            await Create("c", "k3", "v3");

            var page = await _client.GetSystemParameters(_applicationId, 2, 2);

            Assert.Equal(new[] { "k3" }, page.Data!.Select(p => p.Key));
        }

        [Fact]
        public async Task GetSystemParameters_ByCategory_ReturnsOnlyThatCategory()
        {
            await Create("mail", "host", "h");
            await Create("sms", "sender", "s");
            await Create("mail", "port", "25");

            var page = await _client.GetSystemParameters(_applicationId, "mail", 1, 20);

            // The sms parameter is filtered out, and the rest keep their creation order.
            Assert.Equal(new[] { "host", "port" }, page.Data!.Select(p => p.Key));
        }

        [Fact]
        public async Task FindSystemParameter_ById_ReturnsIt()
        {
            var created = await Create("c", "key", "value");

            Assert.Equal("key", (await _client.FindSystemParameter(_applicationId, created.Id)).Data!.Key);
        }

        [Fact]
        public async Task FindByKey_BothForms_ReturnIt()
        {
            await Create("c", "timeout", "30");

            // The older string overload of FindSystemParameter and FindSystemParameterByKey are
            // both expected to find by key.
            var older = await _client.FindSystemParameter(_applicationId, "timeout");
            var byKey = await _client.FindSystemParameterByKey(_applicationId, "timeout");

            Assert.Equal("30", older.Data!.Value);
            Assert.Equal("30", byKey.Data!.Value);
        }

        [Fact]
        public async Task FindSystemParameterByValue_ReturnsIt()
        {
            await Create("c", "theme", "dark");

            Assert.Equal("theme", (await _client.FindSystemParameterByValue(_applicationId, "dark")).Data!.Key);
        }

        [Fact]
        public async Task UpdateSystemParameter_ChangesTheStoredValue()
        {
            var created = await Create("c", "retries", "1");

            var updated = await _client.UpdateSystemParameter(_applicationId, created.Id, new SysParamRequestModel { Category = "c", Key = "retries", Value = "5" });

            Assert.Equal("5", updated.Data!.Value);
            // Reading the parameter again shows the new value was stored, not only echoed in the
            // update's answer.
            Assert.Equal("5", (await _client.FindSystemParameterByKey(_applicationId, "retries")).Data!.Value);
        }

        [Fact]
        public async Task DeleteSystemParameter_RemovesIt()
        {
            var created = await Create("c", "old", "x");

            var deleted = await _client.DeleteSystemParameter(_applicationId, created.Id);

            Assert.Equal(created.Id, deleted.Data!.Id);
            // Once the parameter is gone the client is expected to return null itself, not a
            // response whose Data is null.
            Assert.Null(await _client.FindSystemParameter(_applicationId, created.Id));
        }

        [Fact]
        public async Task DeleteManySystemParameter_RemovesThoseThatExist()
        {
            var first = await Create("c", "a", "1");
            var second = await Create("c", "b", "2");

            var deleted = await _client.DeleteManySystemParameter(_applicationId, new[] { first.Id, Guid.NewGuid(), second.Id });

            Assert.Equal(new[] { first.Id, second.Id }, deleted.Ids);
            // Listing afterwards shows both were really removed.
            Assert.Empty((await _client.GetSystemParameters(_applicationId)).Data!);
        }

        [Fact]
        public async Task Find_MissingKeyOrId_ReturnsNull()
        {
            // The store holds something, so the null answers below come from a missed match, not
            // an empty application.
            await Create("c", "present", "1");

            Assert.Null(await _client.FindSystemParameterByKey(_applicationId, "absent"));
            Assert.Null(await _client.FindSystemParameter(_applicationId, Guid.NewGuid()));
        }

        [Fact]
        public async Task Parameters_AreNotSeenByAnotherApplication()
        {
            await Create("c", "private", "1");
            var other = Guid.NewGuid();

            // The same key under another application id is not found, and its list is empty.
            Assert.Null(await _client.FindSystemParameterByKey(other, "private"));
            Assert.Empty((await _client.GetSystemParameters(other)).Data!);
        }

        [Fact]
        public async Task Registration_WithOnlyApplicationSections_UsesThem()
        {
            await Create("c", "own", "found");
            // Only this application's own section is configured, with no DictionaryServiceSettings
            // or SysParamServiceSettings, and the client is still expected to reach the fixture
            // host through it.
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
            {
                [$"{_applicationId}:ServiceBaseUrl"] = _fixture.Url,
            }).Build();
            var client = new ServiceCollection()
                .AddSingleton<IConfiguration>(configuration)
                .RegisterDictionaryClientComponents(configuration)
                .BuildServiceProvider().CreateScope().ServiceProvider.GetRequiredService<ISysParamsServiceClient>();

            Assert.Equal("found", (await client.FindSystemParameterByKey(_applicationId, "own")).Data!.Value);
        }

        [Fact]
        public async Task DictionaryServiceClient_GetSystemParameter_ReturnsTheParameterByKey()
        {
            await Create("c", "legacy", "kept");
            var dictionaryClient = _fixture.Services.CreateScope().ServiceProvider.GetRequiredService<IDictionaryServiceClient>();

            // The dictionary client's GetSystemParameter is expected to look the parameter up by
            // key.
            Assert.Equal("kept", (await dictionaryClient.GetSystemParameter(_applicationId, "legacy")).Data!.Value);
        }
    }
}
