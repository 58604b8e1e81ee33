/*
 * Checks, without any network call, how the sys-params client picks its base URL and credentials
 * for each application. Probe subclasses the client to reach its protected BuildUrl,
 * BuildHttpClient and Client, always passing the shared Registered dictionary settings. Build
 * gives each listed application a configuration section named by its id, holding a base URL plus
 * the given keys, so an id with no keys has no section and takes the registered settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using GALREVAN.Dictionary.SysParams.Client.Configs;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace GALREVAN.Dictionary.SysParams.Client.Tests
{
    /// <summary>
    /// The per-application settings rules under every call: base URL and credential choice.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// The fallback for applications without a section; its basic key is what the test at the
        /// end of the credential checks expects.
        /// </summary>
        private static readonly DictionaryServiceSettings Registered = new DictionaryServiceSettings { ServiceBaseUrl = "http://dictionary", BasicAuthKey = "dictionary-basic" };

        private sealed class Probe : SysParamsServiceClient
        {
            public Probe(IConfiguration configuration, SysParamServiceSettings sysParamServiceSettings)
                : base(configuration, Registered, sysParamServiceSettings)
            {
            }

            public string Url(Guid applicationId) => BuildUrl(applicationId, "/v1");

            public HttpRequestHeaders Headers(Guid applicationId)
            {
                // The headers live on the one Client, so they are read straight after
                // BuildHttpClient; a later call for another application sets them again.
                BuildHttpClient(applicationId);
                return Client.DefaultRequestHeaders;
            }
        }

        /// <summary>
        /// Each application's section holds its own base URL plus the given keys.
        /// </summary>
        private static Probe Build(SysParamServiceSettings registered, params (Guid Application, string Name, string Value)[] keys)
        {
            // Each key yields two pairs, so an application with three keys gives six, of which
            // DistinctBy keeps four by dropping the repeated ServiceBaseUrl pairs, which the
            // in-memory source would reject as duplicate keys.
            var values = keys.SelectMany(k => new[]
            {
                KeyValuePair.Create<string, string?>($"{k.Application}:ServiceBaseUrl", $"http://{k.Application}"),
                KeyValuePair.Create<string, string?>($"{k.Application}:{k.Name}", k.Value),
            }).DistinctBy(v => v.Key);
            return new Probe(new ConfigurationBuilder().AddInMemoryCollection(values).Build(), registered);
        }

        /// <summary>
        /// Null when the header is absent; several values are joined with commas.
        /// </summary>
        private static string? Header(HttpRequestHeaders headers, string name)
            => headers.TryGetValues(name, out var values) ? string.Join(",", values) : null;

        [Fact]
        public void BuildUrl_UsesTheApplicationSection_ElseTheRegisteredDictionarySettings()
        {
            var own = Guid.NewGuid();
            var probe = Build(new SysParamServiceSettings { ServiceBaseUrl = "http://sys-params" }, (own, "APIKey", "k"));

            // An application with its own section gets that section's base URL.
            Assert.Equal($"http://{own}/v1", probe.Url(own));
            // An application without a section is expected to get the registered dictionary URL,
            // not the sys-param URL registered here.
            Assert.Equal("http://dictionary/v1", probe.Url(Guid.NewGuid()));
        }

        [Fact]
        public void BuildHttpClient_ChoosesApiKeyThenBasicKeyThenPublicKey()
        {
            Guid api = Guid.NewGuid(), basic = Guid.NewGuid(), publicKey = Guid.NewGuid();
            var probe = Build(new SysParamServiceSettings { APIKey = "sys-params-api" },
                (api, "APIKey", "api"), (api, "BasicAuthKey", "basic"), (api, "PublicKey", "public"),
                (basic, "BasicAuthKey", "basic"), (basic, "PublicKey", "public"),
                (publicKey, "PublicKey", "public"));

            // With all three keys present the API key wins and is sent as the Authorization value
            // as it stands, with no scheme.
            Assert.Equal("api", Header(probe.Headers(api), "Authorization"));
            Assert.Equal(api.ToString(), Header(probe.Headers(api), "X-ApplicationId"));
            // Without an API key the basic key is used.
            Assert.Equal("basic", Header(probe.Headers(basic), "Authorization"));
            var headers = probe.Headers(publicKey);
            // Only the public key gets both its own X-PublicKey header and a Bearer prefix in
            // Authorization.
            Assert.Equal(("public", "Bearer public"), (Header(headers, "X-PublicKey"), Header(headers, "Authorization")));

            // Registered sys-param settings without their own base URL leave auth to the dictionary settings.
            Assert.Equal("dictionary-basic", Header(probe.Headers(Guid.NewGuid()), "Authorization"));
            // No application sections here; once the registered sys-param settings carry a base
            // URL, their API key is expected over the dictionary basic key.
            var withUrl = Build(new SysParamServiceSettings { ServiceBaseUrl = "http://sys-params", APIKey = "sys-params-api" });
            Assert.Equal("sys-params-api", Header(withUrl.Headers(Guid.NewGuid()), "Authorization"));
        }

        [Fact]
        public void BuildHttpClient_DoesNotCarryPublicKeyToAnotherApplication()
        {
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            var probe = Build(new SysParamServiceSettings(), (first, "PublicKey", "first-public"), (second, "APIKey", "second-api"));

            // The first call sets X-PublicKey on the shared Client; the second must not keep it.
            probe.Headers(first);
            var headers = probe.Headers(second);

            Assert.Null(Header(headers, "X-PublicKey"));
            Assert.Equal("second-api", Header(headers, "Authorization"));
        }
    }
}
