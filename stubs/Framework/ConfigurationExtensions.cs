// Stand-in for the maker's framework package (GALREVAN.Framework.Configuration), which can't be had.
using Microsoft.Extensions.Configuration;

namespace GALREVAN.Framework.Configuration
{
    /// <summary>
    /// Reads the settings of one application from the configuration section named by its key.
    /// </summary>
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// Returns null when there is no such section, so callers fall back to registered settings.
        /// </summary>
        public static T? GetSetting<T>(this IConfiguration configuration, string key) where T : class
            => configuration.GetSection(key).Get<T>();
    }
}
