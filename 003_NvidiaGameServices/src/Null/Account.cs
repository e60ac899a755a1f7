namespace Nvidia.GameServices.Null
{
    public partial class Account : IAccount
    {
    }
}
