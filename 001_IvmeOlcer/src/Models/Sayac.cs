/*
 * Plain property bag of integer, DateTime and float values with no logic of its own; callers set
 * and read every field.
 */
using System;

namespace IvmeOlcer.Models
{
    public class Sayac
    {

        public int ID { get; set;}
        public int ADIM { get; set; }
        public int Kisiler_ID { get; set; }
        public DateTime T_GUN { get; set; }
        public float MESAFE { get; set; }
        public int KALORI { get; set; }
    }
}
