using System.Net;

namespace OBVATO.CyvaLia.Mobile.Helpers
{
    /// <summary>
    /// WebApiResult clase deprecada
    /// </summary>
    /// <typeparam name="T">Tipo de objeto que se retorna</typeparam>
    public class WebApiResult<T>
    {
        /// <summary>
        /// ErrorMessage here plays the same part as Message in ApiResponseModel.
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Holds the typed payload when the call succeeded.
        /// </summary>
        public T Result { get; set; }
    }
}
