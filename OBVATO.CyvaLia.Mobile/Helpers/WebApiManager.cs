using OBVATO.CyvaLia.Mobile.Model;
using Newtonsoft.Json;
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace OBVATO.CyvaLia.Mobile.Helpers
{
    /// <summary>
    /// Clase que contiene la lógica para hacer llamados al API rest
    /// </summary>
    public class WebApiManager
    {
        #region Constants

        /// <summary>
        /// URL de autenticación y generación de tokens
        /// </summary>
        private static string cgs_RestAuthenticateUrl => Settings.SettingsApiUrl + "/token";

        /// <summary>
        /// URL del api
        /// </summary>
        private static string cgs_RestApiUrl => Settings.SettingsApiUrl + "/api";

        /// <summary>
        /// Mensaje en caso de que al realizar un llamado, el api no regrese ninguna respuesta
        /// </summary>
        private const string NoErrorMessage = "No response from the service";

        /// <summary>
        /// Nombre de la propiedad que indica el usuario al momento de realizar el llamado de autenticación al WebApi
        /// </summary>
        private const string cgs_RestUsername = "username";

        /// <summary>
        /// Nombre de la propiedad que indica el password al momento de realizar el llamado de autenticación al WebApi
        /// </summary>
        private const string cgs_RestPassword = "password";

        /// <summary>
        /// Nombre de la propiedad que indica el tipo de autenticación al momento de realizar el llamado de autenticación al WebApi
        /// </summary>
        private const string cgs_RestGrantType = "grant_type";

        /// <summary>
        /// Valor de la propiedad que indica el tipo de autenticación al momento de realizar el llamado de autenticación al WebApi
        /// </summary>
        private const string cgs_RestGrantPassword = "password";

        /// <summary>
        /// Indica el tipo de contenido que se manejará en el request y response
        /// </summary>
        private const string contentType = "application/json";

        #endregion Constants

        #region Variables

        /// <summary>
        /// Both fields are set only by the constructor, so one instance keeps the same credentials
        /// for its whole life.
        /// </summary>
        private string tokenType = string.Empty;
        private string token = string.Empty;

        #endregion Variables

        /// <summary>
        /// Constructor donde indicamos el tipo de token y el token para autenticarnos en los llamados al api
        /// </summary>
        /// <param name="ptokenType">Tipo de token</param>
        /// <param name="ptoken">token</param>
        public WebApiManager(string ptokenType = null, string ptoken = null)
        {
            tokenType = ptokenType;
            token = ptoken;
        }

        /// <summary>
        /// Retorna el objeto que realiza las llamadas al api y a quien se le debe de pasar el token para autenticarnos.
        /// </summary>
        /// <returns></returns>
        private HttpClient GetHttpClient()
        {
            // A new HttpClient is made on every call and never disposed.
            HttpClient httpClient;

            httpClient = new HttpClient();

            httpClient.DefaultRequestHeaders.Accept.Clear();

            //  Obtiene el IDIOMA seleccionado por el usuario para manejar la traducción del lado del WEB API
            var language = OBVATO.CyvaLia.Mobile.Helpers.Settings.SettingsLanguage;
            // Sends the saved language so the API can translate its messages; a value that is not
            // a valid language tag throws here.
            httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new StringWithQualityHeaderValue(language));

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(contentType));

            //  solo lo añadimos cuando ya solicitamos el token de acceso
            if (!string.IsNullOrEmpty(tokenType) && !string.IsNullOrEmpty(token))
            {
                // The header is sent only when both parts are present, so an instance made without
                // a token calls the API anonymously.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(tokenType, token);
            }

            return httpClient;
        }

        #region Get

        /// <summary>
        /// Realiza un llamado GET de forma sincrona
        /// </summary>
        /// <typeparam name="T">Tipo de objeto que se traera</typeparam>
        /// <param name="actionName">Nombre de la acción en el api</param>
        /// <returns>Respuesta de la petición al api</returns>
        public ApiResponseModel<T> Get<T>(string actionName)
        {
            // Sync wrappers run the async call on the thread pool and block on it, so they must
            // not be called where blocking the UI thread is a problem.
            ApiResponseModel<T> output = new ApiResponseModel<T>();

            try
            {
                Task.Run(async () =>
                {
                    // GetAsync catches its own exceptions, so the catch below is reached only by
                    // failures from Task.Run or Wait.
                    output = await GetAsync<T>(actionName);

                }).Wait();

                return output;
            }
            catch (Exception)
            {
                output.StatusCode = HttpStatusCode.InternalServerError;
                output.Message = NoErrorMessage;

                return output;
            }
        }

        /// <summary>
        /// Realiza un llamado al GET de forma asíncrona
        /// </summary>
        /// <typeparam name="T">Tipo de objeto que se traera</typeparam>
        /// <param name="actionName">Nombre de la acción en el api</param>
        /// <returns>Respuesta de la petición al api</returns>
        public async Task<ApiResponseModel<T>> GetAsync<T>(string actionName)
        {

            // This default is returned when the call fails or the server answers with an error
            // status.
            ApiResponseModel<T> output = new ApiResponseModel<T>();

            try
            {

                //  obtenemos el manejador que realiza llamados al API
                var httpClient = GetHttpClient();

                //  construimos la url del llamado
                var apiUri = new Uri(cgs_RestApiUrl + "/" + actionName);

                //  Realizamos el llamado al API
                var apiResponse = await httpClient.GetAsync(apiUri).ConfigureAwait(false);

                // A success answer must be a JSON ApiResponseModel; a body of "null" deserializes
                // to a null result.
                if (apiResponse.IsSuccessStatusCode == true)
                {
                    var result = await apiResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                    output = JsonConvert.DeserializeObject<ApiResponseModel<T>>(result);
                }
                else
                {
                    output.StatusCode = apiResponse.StatusCode;
                    // On error the raw body, which may be JSON or HTML, becomes the message; a
                    // blank body is replaced by NoErrorMessage.
                    output.Message = await apiResponse.Content.ReadAsStringAsync();
                    if (string.IsNullOrWhiteSpace(output.Message))
                    {
                        output.Message = NoErrorMessage;
                    }
                }
            }
            catch (Exception)
            {
                // A network error, a timeout or bad JSON is reported as status 500 with
                // NoErrorMessage, so callers cannot tell it from a real server 500.
                output.StatusCode = HttpStatusCode.InternalServerError;
                output.Message = NoErrorMessage;

                return output;
            }

            return output;
        }

        #endregion Get

        #region Post

        /// <summary>
        /// Realiza un llamado POST de forma sincrona
        /// </summary>
        /// <typeparam name="T">Tipo de objeto que se enviará al API</typeparam>
        /// <typeparam name="TU">Tipo de objeto que se traera del API</typeparam>
        /// <param name="actionName">Nombre de la acción en el api</param>
        /// <param name="payload">Objeto que se enviara al API</param>
        /// <returns>Respuesta de la petición al api</returns>
        public ApiResponseModel<TU> Post<T, TU>(string actionName, T payload)
        {
            // This follows the same pattern as Get; an exception from PostAsync reaches the catch
            // wrapped in an AggregateException.
            ApiResponseModel<TU> output = new ApiResponseModel<TU>();

            try
            {
                Task.Run(async () =>
                {
                    output = await PostAsync<T, TU>(actionName, payload);

                }).Wait();

                return output;
            }
            catch (Exception)
            {
                output.StatusCode = HttpStatusCode.InternalServerError;
                output.Message = NoErrorMessage;

                return output;
            }

        }

        /// <summary>
        /// Realiza un llamado POST de forma asíncrona
        /// </summary>
        /// <typeparam name="T">Tipo de objeto que se enviará al API</typeparam>
        /// <typeparam name="TU">Tipo de objeto que se traera del API</typeparam>
        /// <param name="actionName">Nombre de la acción en el api</param>
        /// <param name="payload">Objeto que se enviara al API</param>
        /// <returns>Respuesta de la petición al api</returns>
        public async Task<ApiResponseModel<TU>> PostAsync<T, TU>(string actionName, T payload)
        {
            //  crea el objeto donde se almacenara la respuesta del API
            ApiResponseModel<TU> output = new ApiResponseModel<TU>();

            //  obtiene el manejador que realiza llamadas al API
            var httpClient = GetHttpClient();

            //  serializa el objeto que será enviado al API
            var content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, contentType);

            //  Construye la URL del llamado al API
            var apiUri = new Uri(cgs_RestApiUrl + "/" + actionName);

            // Serializing the payload and building the Uri happen before this try, so an invalid
            // actionName or payload throws to the caller rather than giving a 500 result.
            try
            {

                //  Realiza el llamado al API y espera la respuesta
                var apiResponse = await httpClient.PostAsync(apiUri, content);

                if (apiResponse.IsSuccessStatusCode == true)
                {
                    //  obtiene lo que devolvio el API
                    var rawResult = await apiResponse.Content.ReadAsStringAsync();

                    //  Deserializa la respuesta del API
                    var result = JsonConvert.DeserializeObject<ApiResponseModel<TU>>(rawResult);

                    // The server's StatusCode and Message come from the deserialized body, not
                    // from the HTTP status.
                    return result;
                }
                else
                {
                    output.StatusCode = apiResponse.StatusCode;
                    output.Message = await apiResponse.Content.ReadAsStringAsync();
                    if (string.IsNullOrWhiteSpace(output.Message))
                    {
                        output.Message = NoErrorMessage;
                    }
                }

            }
            catch (Exception)
            {
                output.StatusCode = HttpStatusCode.InternalServerError;
                output.Message = NoErrorMessage;

                return output;
            }

            return output;
        }
        #endregion Post

        #region Put

        /// <summary>
        /// Realiza un llamado PUT de forma sincrona
        /// </summary>
        /// <typeparam name="T">Tipo de objeto que se enviará al API</typeparam>
        /// <typeparam name="TU">Tipo de objeto que se traera del API</typeparam>
        /// <param name="actionName">Nombre de la acción en el api</param>
        /// <param name="payload">Objeto que se enviara al API</param>
        /// <returns>Respuesta de la petición al api</returns>
        public ApiResponseModel<TU> Put<T, TU>(string actionName, T payload)
        {
            ApiResponseModel<TU> output = new ApiResponseModel<TU>();

            try
            {
                Task.Run(async () =>
                {
                    output = await PutAsync<T, TU>(actionName, payload);

                }).Wait();
                return output;
            }
            catch (Exception)
            {
                output.StatusCode = HttpStatusCode.InternalServerError;
                output.Message = NoErrorMessage;

                return output;
            }

        }

        /// <summary>
        /// Realiza un llamado PUT de forma asíncrona
        /// </summary>
        /// <typeparam name="T">Tipo de objeto que se enviará al API</typeparam>
        /// <typeparam name="TU">Tipo de objeto que se traera del API</typeparam>
        /// <param name="actionName">Nombre de la acción en el api</param>
        /// <param name="payload">Objeto que se enviara al API</param>
        /// <returns>Respuesta de la petición al api</returns>
        public async Task<ApiResponseModel<TU>> PutAsync<T, TU>(string actionName, T payload)
        {
            //  crea el objeto donde se almacenara la respuesta del API
            ApiResponseModel<TU> output = new ApiResponseModel<TU>();

            // Unlike PostAsync, serialization and the Uri are inside the try, so their failures
            // come back as a 500 result.
            try
            {
                //  obtiene el manejador que realiza llamadas al API
                var httpClient = GetHttpClient();

                //  serializa el objeto que será enviado al API
                var content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, contentType);

                //  Construye la URL del llamado al API
                var apiUri = new Uri(cgs_RestApiUrl + "/" + actionName);

                //  Realiza el llamado al API y espera la respuesta
                var apiResponse = await httpClient.PutAsync(apiUri, content);

                if (apiResponse.IsSuccessStatusCode == true)
                {
                    string rawResult = await apiResponse.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ApiResponseModel<TU>>(rawResult);

                }
                else
                {
                    output.StatusCode = apiResponse.StatusCode;
                    output.Message = await apiResponse.Content.ReadAsStringAsync();
                    if (string.IsNullOrWhiteSpace(output.Message))
                    {
                        output.Message = NoErrorMessage;
                    }
                }


            }
            catch (Exception)
            {
                output.StatusCode = HttpStatusCode.InternalServerError;
                output.Message = NoErrorMessage;

                return output;
            }

            return output;
        }
        #endregion Put

        #region Delete

        /// <summary>
        /// Realiza un llamado DELETE de forma asíncrona
        /// </summary>
        /// <typeparam name="T">Tipo de objeto que se traera del API</typeparam>
        /// <param name="actionName">Nombre de la acción en el api</param>
        /// <returns>Respuesta de la petición al api</returns>
        public async Task<ApiResponseModel<T>> DeleteAsync<T>(string actionName)
        {
            //  crea el objeto donde se almacenara la respuesta del API
            ApiResponseModel<T> output = new ApiResponseModel<T>();

            //  obtiene el manejador que realiza llamadas al API
            var httpClient = GetHttpClient();

            //  Construye la URL del llamado al API
            var apiUri = new Uri(cgs_RestApiUrl + "/" + actionName);

            //  Realiza el llamado al API y espera la respuesta
            var apiResponse = await httpClient.DeleteAsync(apiUri);

            // This method has no try/catch, so network and JSON errors throw to the caller instead
            // of returning a result.
            if (apiResponse.IsSuccessStatusCode == true)
            {
                string rawResult = await apiResponse.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<ApiResponseModel<T>>(rawResult);

            }
            else
            {
                output.StatusCode = apiResponse.StatusCode;
                output.Message = await apiResponse.Content.ReadAsStringAsync();
                if (string.IsNullOrWhiteSpace(output.Message))
                {
                    output.Message = NoErrorMessage;
                }
            }

            // DeleteAsync has no sync wrapper.
            return output;
        }
        #endregion Delete

        #region Post Token
        /// <summary>
        /// Realiza un llamado AUTHENTICATE y genera el token para los siguientes llamados al API
        /// </summary>
        /// <param name="userName">Nombre de usuario</param>
        /// <param name="password">Contraseña del usuario</param>
        /// <returns>Token generado o null si no se pudo obtener</returns>
        public TokenModel GetAccessToken(string userName, string password)
        {
            // A null result means sign-in failed for any reason: a non-200 status, a network error
            // or bad JSON.
            TokenModel tokenModel = null;

            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Accept.Clear();
                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(contentType));

                    // The body is sent form-encoded with grant_type=password, the OAuth2 resource
                    // owner password flow, not JSON.
                    var form = new FormUrlEncodedContent(new[]
                    {
                        new KeyValuePair<string, string>(cgs_RestGrantType, cgs_RestGrantPassword),
                        new KeyValuePair<string, string>(cgs_RestUsername, userName),
                        new KeyValuePair<string, string>(cgs_RestPassword, password)
                    });

                    // .Result blocks the calling thread; with no ConfigureAwait, calling this on
                    // the UI thread can deadlock.
                    HttpResponseMessage response = httpClient.PostAsync(cgs_RestAuthenticateUrl, form).Result;

                    // Only 200 counts as success here; any other 2xx status returns null.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        tokenModel = JsonConvert.DeserializeObject<TokenModel>(response.Content.ReadAsStringAsync().Result);
                    }

                    return tokenModel;
                }
            }
            catch (Exception)
            {
            }

            return tokenModel;
        }

        #endregion Post Token
    }
}
