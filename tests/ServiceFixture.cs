/*
 * Starts the in-memory sys-params routes in an in-process web host on a local port, then builds a
 * container whose configuration points both the dictionary and the sys-param settings at that
 * host. InitializeAsync must finish before Url or Services are read, and DisposeAsync releases the
 * container before the host. As an xUnit class fixture, one host and so one store serve all tests
 * of a class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DictionaryService;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GALREVAN.Dictionary.SysParams.Client.Tests
{
    /// <summary>
    /// Starts the service stand-in in-process and joins the library to a container as a host does.
    /// </summary>
    public sealed class ServiceFixture : IAsyncLifetime
    {
        private WebApplication _app = null!;

        public ServiceProvider Services { get; private set; } = null!;

        public string Url { get; private set; } = null!;

        public async Task InitializeAsync()
        {
            var builder = WebApplication.CreateBuilder();
            // Port 0 lets the system pick a free port, so parallel runs don't clash.
            builder.WebHost.UseUrls("http://127.0.0.1:0");
            _app = builder.Build();
            _app.MapSysParams();
            await _app.StartAsync();

            // The bound port is known only after StartAsync, so Url is read here and not before.
            Url = _app.Urls.First();
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["DictionaryServiceSettings:ServiceBaseUrl"] = Url,
                ["SysParamServiceSettings:ServiceBaseUrl"] = Url,
            }).Build();
            Services = new ServiceCollection()
                .AddSingleton<IConfiguration>(configuration)
                .RegisterDictionaryClientComponents(configuration)
                .BuildServiceProvider();
        }

        public async Task DisposeAsync()
        {
            // The container holding the clients goes first, then the host they call.
            await Services.DisposeAsync();
            await _app.DisposeAsync();
        }
    }
}
