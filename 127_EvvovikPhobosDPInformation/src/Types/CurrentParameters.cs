namespace Evvovik.Phobos.DPInformation.Types
{
    /// <summary>
    /// Tube settings in kV and mA, pulse width in device units.
    /// </summary>
    public class CurrentParameters
    {
        public int KiloVolt { get; set; }

        public int MilliAmpere { get; set; }

        public int PulseWidth { get; set; }
    }
}
