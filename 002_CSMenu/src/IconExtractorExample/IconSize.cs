namespace IconExtractorExample
{
    /// <summary>
    /// The values 0 and 1 are kept fixed.
    /// </summary>
    public enum IconSize
    {
        Small = 0,
        Large = 1
    }
}
