/*
 * Three choices numbered from 1, so HicKimse is 3; KullaniciBilgi defaults to Herkes.
 */
namespace IvmeOlcer.Enums
{
    public enum AyarlarIstatistikEnum { Herkes = 1, Arkadaslar, HicKimse }
}
