using System;

namespace IvmeOlcer.Models.LocalModels
{
    /// <summary>
    /// A row of steps; a new one opens at each start and on each new day. Kalori and Mesafe are
    /// derived from ADIMSAYI and may be null.
    /// </summary>
    public class AdimBilgi
    {
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int ID { get; set; }
        public DateTime TarihSaat { get; set; }
        public int ADIMSAYI { get; set; }
        public double? Kalori { get; set; }
        public float? Mesafe { get; set; }
    }
}
