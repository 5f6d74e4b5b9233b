/*
 * Names two API modes, Release and Dev.
 */
namespace RalviFen
{
    public enum ApiMode
    {
        Release,
        Dev
    }
}
