/*
 * Two choices numbered from 1; KullaniciBilgi.RehberEnum defaults to Arkadaslar, which is 1.
 */
namespace IvmeOlcer.Enums
{
    public enum AyarlarRehberBilgiEnum { Arkadaslar = 1, HicKimse }
}
