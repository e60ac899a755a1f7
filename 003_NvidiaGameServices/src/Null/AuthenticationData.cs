namespace Nvidia.GameServices.Null
{
    public partial class AuthenticationData : IAuthenticationData, IValidatableData
    {
    }
}
