/*
 * Email rules for RegistrationDataRules, which inherit every CommonEmailRules check unchanged.
 */
namespace Nvidia.GameServices.Validation
{
    public class RegistrationEmailRules : CommonEmailRules
    {
    }
}
