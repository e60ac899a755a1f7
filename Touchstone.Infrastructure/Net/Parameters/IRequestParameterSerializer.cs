namespace Touchstone.Infrastructure.Net.Parameters
{
    /// <summary>
    /// Turns a request object into the text sent with a request.
    /// </summary>
    public interface IRequestParameterSerializer
    {
        string Serialize(object parameter);
    }
}
