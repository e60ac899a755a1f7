/*
 * Defines an account shape carrying just a settable numeric identifier.
 */
namespace Nvidia.GameServices
{
    public interface IAccount
    {
        long Id { get; set; }
    }
}
