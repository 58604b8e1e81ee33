/*
 * Settings type that adds only a parameterless constructor to BaseServiceSettings.
 */
using GALREVAN.Framework.ServiceClient.Configs;

namespace GALREVAN.Dictionary.SysParams.Client.Configs
{
    public class SysParamServiceSettings : BaseServiceSettings
    {
        public SysParamServiceSettings() : base()
        {
        }
    }
}
