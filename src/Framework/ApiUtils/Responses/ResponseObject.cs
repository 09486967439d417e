namespace GALREVAN.Framework.ApiUtils.Responses
{
    /// <summary>
    /// Reply body of a service call that returns one item.
    /// </summary>
    public class ResponseObject<T>
    {
        public T Data { get; set; }
    }
}
