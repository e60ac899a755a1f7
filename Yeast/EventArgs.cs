namespace Yeast
{
    /// <summary>
    /// Event data that carries one value.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T data)
        {
            Data = data;
        }

        public T Data { get; private set; }
    }
}
