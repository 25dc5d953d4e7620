/*
 * Data carrier whose HEDEF and TOPLAMADIM are nullable, so a missing value stays null rather than
 * zero.
 */
namespace IvmeOlcer.Models
{
    public  class SiralamaTasiyiciDTO
    {
        public int ID { get; set; }
        public string FOTOGRAFURL { get; set; }
        public int? HEDEF { get; set; }
        public string DURUM { get; set; }
        public int? TOPLAMADIM { get; set; }
    }
}
