using System.Collections.Generic;

namespace Evvovik.ConfigCheck.Interfaces
{
  using Evvovik.Acquisition.Common.Defines;

  /// <summary>
  /// Interface of the Config check service.
  /// </summary>
  public interface IConfigCheckService
  {
    /// <summary>
    /// Gets the device data path.
    /// </summary>
    /// <returns>
    /// Returns the device data directory string if available, otherwise an empty string.
    /// </returns>
    string GetPDataDirectory();

    /// <summary>
    /// Checks the PData directory for device configuration XML files.
    /// </summary>
    /// <returns>A device list containing the check result.</returns>
    List<Device> CheckPDataDirectory();

    /// <summary>
    /// Updates an existing device in the database.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="message">The message.</param>
    /// <returns><c>true</c> if device was updated.</returns>
    bool UpdateDevice(Device device, out string message);
  }
}
