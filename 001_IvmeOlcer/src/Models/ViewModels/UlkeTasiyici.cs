/*
 * Holds three lowercase-named string properties and has no logic.
 */
namespace IvmeOlcer.Models.ViewModels
{
    public class UlkeTasiyici
    {
        public string name { get; set; }
        public string dial_code { get; set; }
        public string code { get; set; }
    }
}
