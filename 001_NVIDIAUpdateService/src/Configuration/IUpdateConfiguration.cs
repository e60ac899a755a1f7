/*
 * Configuration contract with one read-write switch for enabling ops updates.
 */
namespace NVIDIA.UpdateService.Configuration
{
    public interface IUpdateConfiguration
    {
        bool IsOpsUpdateEnabled { get; set; }
    }
}
