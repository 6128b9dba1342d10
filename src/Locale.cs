/// <summary>
/// Locale codes with explicit values; UNKNOWN is -1, and 13 is skipped between plPL and jaJP, so
/// the values are not contiguous.
/// </summary>
public enum Locale
{
    UNKNOWN     = -1,
    enUS        = 0,
    enGB        = 1,
    frFR        = 2,
    deDE        = 3,
    koKR        = 4,
    esES        = 5,
    esMX        = 6,
    ruRU        = 7,
    zhTW        = 8,
    zhCN        = 9,
    itIT        = 10,
    ptBR        = 11,
    plPL        = 12,
    jaJP        = 14,
    thTH        = 15,
}
