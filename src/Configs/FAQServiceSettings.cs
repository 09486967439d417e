/*
 * Settings type for the FAQ client; it adds nothing to BaseServiceSettings.
 */
using GALREVAN.Framework.ServiceClient.Configs;

namespace GALREVAN.Dictionary.FAQs.Client.Configs
{
    public class FAQServiceSettings : BaseServiceSettings
    {}
}
