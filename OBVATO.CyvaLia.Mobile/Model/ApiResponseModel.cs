using System.Net;

namespace OBVATO.CyvaLia.Mobile.Model
{
    /// <summary>
    /// Respuesta del api: el estado y la indicación de éxito vienen en el cuerpo de la respuesta.
    /// </summary>
    /// <typeparam name="T">Tipo de los datos que se retornan</typeparam>
    public class ApiResponseModel<T>
    {
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }
        public bool IsCorrect { get; set; }
    }
}
