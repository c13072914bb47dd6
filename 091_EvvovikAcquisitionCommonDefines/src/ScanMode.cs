namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    ///     Enumeration of scan modes.
    /// </summary>
    public enum ScanMode
    {
        /// <summary>
        /// Lowercase member names are part of the public surface, and any name-based serialisation
        /// depends on them.
        /// </summary>
        dostandard = 0,
        dooem = 1,
        doservice = 2,
        doaccept = 3,
        doconst = 4,
        dotemplate = 5
    }
}
