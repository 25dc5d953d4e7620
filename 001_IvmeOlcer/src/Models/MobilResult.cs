/*
 * Shape of each JSON reply the service helpers deserialize: flag, payload, text.
 */
namespace IvmeOlcer.Models
{
    public class MobilResult
    {
       
        public bool Sonuc { get; set; }

        public object Data { get; set; }

        public string Mesaj { get; set; }
    }
}
