/*
 * Password rules for AuthenticationDataRules, which inherit every CommonPasswordRules check
 * unchanged.
 */
namespace Nvidia.GameServices.Validation
{
    public class AuthenticationPasswordRules : CommonPasswordRules
    {
    }
}
