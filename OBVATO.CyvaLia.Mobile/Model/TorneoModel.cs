/*
 * A tournament with its int id and name; font sizes come from BaseModel.
 */
namespace OBVATO.CyvaLia.Mobile.Model
{
    public class TorneoModel : BaseModel
    {
        public int IdTorneo { get; set; }
        public string Nombre { get; set; }
    }
}
