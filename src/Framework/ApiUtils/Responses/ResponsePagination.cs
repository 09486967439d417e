using System.Collections.Generic;

namespace GALREVAN.Framework.ApiUtils.Responses
{
    /// <summary>
    /// Reply body of a service call that returns one page of items.
    /// </summary>
    public class ResponsePagination<T>
    {
        public List<T> Data { get; set; }
    }
}
