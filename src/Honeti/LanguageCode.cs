/*
 * Language choices as short codes, sixteen values in a fixed order.
 */
namespace Honeti
{
    public enum LanguageCode
    {
        EN,
        ES,
        DE,
        PL,
        IT,
        PT,
        RU,
        CZ,
        FR,
        NL,
        TUR,
        VIE,
        JAP,
        HIN,
        ZH,
        ARA
    }
}
