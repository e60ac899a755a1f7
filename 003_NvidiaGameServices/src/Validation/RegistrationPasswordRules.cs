/*
 * Password rules for RegistrationDataRules, which inherit every CommonPasswordRules check
 * unchanged.
 */
namespace Nvidia.GameServices.Validation
{
    public class RegistrationPasswordRules : CommonPasswordRules
    {
    }
}
