/*
 * Settings type, marked obsolete, that adds only a parameterless constructor to
 * BaseServiceSettings.
 */
using GALREVAN.Framework.ServiceClient.Configs;
using System;

namespace GALREVAN.Dictionary.SysParams.Client.Configs
{
    [Obsolete("It will be remove soon.")]
    public class DictionaryServiceSettings : BaseServiceSettings
    {
        public DictionaryServiceSettings() : base()
        {
        }
    }
}
