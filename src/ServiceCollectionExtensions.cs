using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Dictionary.SysParams.Client.Configs;

namespace GALREVAN.Dictionary.SysParams.Client
{
    /// <summary>
    /// Registers the dictionary and sys-param settings as singletons and both clients
    /// (ISysParamsServiceClient and the earlier IDictionaryServiceClient) as scoped, so each
    /// request scope gets its own client instances.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterDictionaryClientComponents(this IServiceCollection services, IConfiguration configuration)
        {
            // Binds the section once at startup; if the section is absent the bound value is null,
            // which a factory can register (an instance cannot), and BuildUrl would then fail when
            // no per-application setting exists.
            var dictionarySetting = configuration.GetSection("DictionaryServiceSettings").Get<DictionaryServiceSettings>();
            services.AddSingleton(typeof(DictionaryServiceSettings), _ => dictionarySetting!);

            var sysParamSetting = configuration.GetSection("SysParamServiceSettings").Get<SysParamServiceSettings>();
            services.AddSingleton(typeof(SysParamServiceSettings), _ => sysParamSetting!);

            // Scoped because BuildHttpClient rewrites default headers on the shared Client per
            // call; sharing one instance across requests would mix application ids and
            // credentials.
            services.AddScoped<ISysParamsServiceClient, SysParamsServiceClient>();
            services.AddScoped<IDictionaryServiceClient, DictionaryServiceClient>();

            return services;
        }
    }
}
