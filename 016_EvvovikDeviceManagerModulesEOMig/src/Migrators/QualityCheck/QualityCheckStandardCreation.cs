/*
 * Wraps an action that runs once per Dispose call; Finished holds an empty action, so disposing it
 * has no effect.
 */
using System;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.QualityCheck;

internal class QualityCheckStandardCreation : IDisposable
{
    private readonly Action _onDispose;

    public QualityCheckStandardCreation(Action onDispose)
    {
        _onDispose = onDispose;
    }
    
    public static QualityCheckStandardCreation Finished => new(() => {});
    
    public void Dispose()
    {
        _onDispose.Invoke();
    }
}
