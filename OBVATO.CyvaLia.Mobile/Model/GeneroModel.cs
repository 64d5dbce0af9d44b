/*
 * A gender with its byte id and name; font sizes come from BaseModel.
 */
namespace OBVATO.CyvaLia.Mobile.Model
{
    public class GeneroModel : BaseModel
    {
        public byte IdGenero { get; set; }
        public string Nombre { get; set; }
    }
}
