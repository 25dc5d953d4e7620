/*
 * A local user record kept as a sqlite-net table whose table every SQLiteManager constructor
 * creates. ID is an auto-incremented primary key. Nullable fields stay null until set. For a new
 * object, the three notification flags start true and the two settings enums start at Herkes and
 * Arkadaslar.
 */
using IvmeOlcer.Enums;
using Xamarin.Forms;

namespace IvmeOlcer.Models.LocalModels
{
    public class KullaniciBilgi
    {
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int ID { get; set; }
        public string ADI { get; set; }
        public bool? CINSIYET { get; set; }
        public string TELNO { get; set; }
        public string CIHAZID { get; set; }
        /// <summary>
        /// Stored as a byte array column, not as text.
        /// </summary>
        public byte[] RESIMPATH { get; set; }
        public int? BOY { get; set; }
        public int? KILO { get; set; }
        public int? HEDEF { get; set; }
        public int? ADIMBOYUTU { get; set; }
        public bool DOGRULANMISMI { get; set; }
        public string DURUM { get; set; }
        public string ULKEKODU { get; set; }
        public bool? Bildirim { get; set; } = true;
        public bool? GorevBildirim { get; set; } = true;
        public bool? SuBildirim { get; set; } = true;
        public AyarlarIstatistikEnum IstatistikEnum { get; set; } = AyarlarIstatistikEnum.Herkes;
        public AyarlarRehberBilgiEnum RehberEnum { get; set; } = AyarlarRehberBilgiEnum.Arkadaslar;
    }
}
