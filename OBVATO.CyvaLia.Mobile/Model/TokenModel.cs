using Newtonsoft.Json;

namespace OBVATO.CyvaLia.Mobile.Model
{
    /// <summary>
    /// Token de acceso que retorna el api al autenticarse con usuario y contraseña.
    /// </summary>
    public class TokenModel
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
        [JsonProperty("token_type")]
        public string TokenType { get; set; }
        /// <summary>
        /// Segundos de vigencia del token desde que se emitió.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
    }
}
