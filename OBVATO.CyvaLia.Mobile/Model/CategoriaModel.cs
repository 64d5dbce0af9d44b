/*
 * A category with its byte id and name; font sizes come from BaseModel.
 */
namespace OBVATO.CyvaLia.Mobile.Model
{
    public class CategoriaModel : BaseModel
    {
        public byte IdCategoria { get; set; }
        public string Nombre { get; set; }
    }
}
