using System;
using NetNGOptMan;

namespace Evvovik.DeviceManager.API.Internal.Sidexis
{
    /// <summary>
    /// Caches a single options manager for the whole process; there is no locking, so concurrent
    /// first calls may each create one.
    /// </summary>
    public static class OptManFactory
    {
        private static IOptionsManager _optman;


        /// <summary>
        /// Tries to create a new instance of the SidexisNG OptionsManager if that was not created before.
        /// </summary>
        /// <returns>The newly created OptionsManager, or <see langword="null"/> if OptionsManager could not been created.</returns>
        public static IOptionsManager GetOptMan()
        {
            if (_optman == null)
            {
                // A failed creation is not cached, so the next call tries again.
                _optman = CreateOptMan();
                if (_optman == null)
                {
                    return null;
                }
            }
            return _optman;
        }

        private static IOptionsManager CreateOptMan()
        {
            // Returns null when the ProgID is not registered, meaning the legacy suite is not
            // installed.
            var type = Type.GetTypeFromProgID("SIDEXISNG.OptionsManager");
            if (type == null)
            {
                return null;
            }

            IOptionsManager om;
            try
            {
                // Any activation or cast failure is treated as unavailable, not as an error.
                om = (IOptionsManager)Activator.CreateInstance(type);
            }
            catch (Exception)
            {
                return null;
            }
            return om;
        }
    }
}
