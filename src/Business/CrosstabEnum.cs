/*
 * Defines two crosstab options, McNemar and ChiSquer, as enum values.
 */
namespace FarStat.Business
{
    public enum CrosstabEnum
    {
        McNemar,
        ChiSquer
    }
}
