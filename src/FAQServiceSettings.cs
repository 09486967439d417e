/*
 * Declares an empty settings class that inherits all its members from BaseServiceSettings.
 */
namespace GALREVAN.Dictionary.FAQs.Client
{
    public class FAQServiceSettings : GALREVAN.Framework.ServiceClient.Configs.BaseServiceSettings
    {
    }
}
