namespace Nvidia.GameServices
{
    /// <summary>
    /// Marks data that an IDataValidator can check against its validation rules.
    /// </summary>
    public interface IValidatableData
    {
    }
}
