/*
 * Names third-party sign-in providers; Google, the only member, is zero.
 */
namespace Nvidia.GameServices
{
    public enum ThirdPartyAuthenticationType
    {
        Google = 0,
    }
}
