/*
 * Email rules for AuthenticationDataRules, which inherit every CommonEmailRules check unchanged.
 */
namespace Nvidia.GameServices.Validation
{
    public class AuthenticationEmailRules : CommonEmailRules
    {
    }
}
