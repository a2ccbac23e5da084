namespace Galvinia.Util.Helpers
{
    /// <summary>
    /// Classify byte sizes
    /// </summary>
    public enum ByteSuffix
    {
        /// <summary>
        /// Each step up is a factor of 1024 in binary units.
        /// </summary>
        B,
        KiB,
        MiB,
        GiB,
        TiB,
        PiB
    }
}
