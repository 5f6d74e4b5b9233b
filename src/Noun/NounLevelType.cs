namespace Noun
{
    /// <summary>
    /// Values of SolrarixLevel.Type, which also indexes NounLevelManager.typesContents.
    /// </summary>
    public static class NounLevelType
    {
        public const int Slider = 0;
        public const int Match = 1;
    }
}
