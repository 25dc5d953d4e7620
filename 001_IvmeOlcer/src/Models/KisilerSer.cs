/*
 * Holds one record's values as settable properties, using nullable types where a value may be
 * absent, and implements INotifyPropertyChanged through a PropertyChanged event and a private
 * helper that raises it.
 */
using System.ComponentModel;

namespace IvmeOlcer.Models
{
    public class KisilerSer : INotifyPropertyChanged
    {
        public int ID { get; set; }

        public bool? CINSIYET { get; set; }

        public string TELEFONNO { get; set; }

        public string EPOSTA { get; set; }

        public string FOTOGRAFURL { get; set; }

        public int? ADIMBOYUTU { get; set; }

        public string KAYITLITELNO { get; set; }

        public string CIHAZID { get; set; }

        public bool KULLANICIMI { get; set; }

        public bool OZELKULLANICIMI { get; set; }

        public int? HEDEF { get; set; }

        public int? BOY { get; set; }

        public int? KILO { get; set; }

        public string KAYITLINAM { get; set; }

        public int? ESASID { get; set; }

        public string DURUM { get; set; }

        public int? TOPLAMADIM { get; set; }

        public bool? ArkadasMi { get; set; }
        /// <summary>
        /// AyarIstatistik and AyarRehber start at 1 on every new instance unless another value is
        /// assigned.
        /// </summary>
        public int AyarIstatistik { get; set; } = 1;

        public int AyarRehber { get; set; } = 1;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When no argument is passed, CallerMemberName fills propertyName with the calling
        /// member's name, so a setter calling OnPropertyChanged() reports itself; the
        /// null-conditional invoke does nothing if no handler is attached.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
