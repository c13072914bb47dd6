/*
 * Loads and saves settings objects as XML files, one file per settings type, and notifies
 * subscribers when a saved value differs from the stored one. A settings type is identified by the
 * SettingsTypeIdentifier of a freshly constructed instance, which serves both as the file name and
 * as the key for the handlers kept in an EventHandlerList. Saving first loads the current value,
 * writes only if the two are not Equal, and then raises the changed event with the old and new
 * values.
 */
using System;
using System.ComponentModel;
using System.IO;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Evvovik.DeviceManager.API.V1.Common.Settings;
using Evvovik.DeviceManager.Common.Tools.IO;

namespace Evvovik.DeviceManager.Startup
{
    /// <summary>
    /// Settings are stored per type as XML under
    /// CommonApplicationData\Evvovik\DeviceManager\Settings\&lt;SettingsTypeIdentifier&gt;.xml,
    /// shared by all users of the machine.
    /// </summary>
    class SettingsService : ISettingsService
    {
        /// <summary>
        /// Holds one multicast delegate per settings identifier; handlers for the same type are
        /// combined under its key.
        /// </summary>
        private readonly EventHandlerList _eventHandlerList;
        private readonly ILogger _log;

        public SettingsService(ILogger<SettingsService> logger)
        {
            _log = logger;
            _eventHandlerList = new EventHandlerList();
        }

        public T LoadSettings<T>() where T : class, ISettingsObject, new()
        {
            try
            {
                var settingsPath = GetPath<T>();
                // A missing file is not an error, and the caller gets a default instance.
                if (File.Exists(settingsPath))
                    return XmlUtil.ReadFromXmlFile<T>(settingsPath);

                return new T();
            }
            catch (Exception ex)
            {
                // Read failures are logged and answered with a default instance instead of an
                // exception.
                _log.Error($"Error while loading settings {typeof(T)}", ex);
                return new T();
            }
        }

        public void SaveSettings<T>(T settingsObject) where T : class, ISettingsObject, new()
        {
            if (settingsObject == null)
                throw new ArgumentNullException(nameof(settingsObject));

            try
            {
                // The comparison uses the type's Equals. A type without its own override compares
                // by reference, and because the loaded object is always a new instance, it always
                // counts as changed.
                var oldValue = LoadSettings<T>();
                if (oldValue.Equals(settingsObject))
                    //nothing changed
                    return;

                SaveSettingsInternal(settingsObject);

                // Handlers run only after the file has been written, so they see the new value on
                // disk.
                OnSettingsChanged(oldValue, settingsObject);
            }
            catch (Exception e)
            {
                _log.Error("SaveSettings failed for " + settingsObject.SettingsTypeIdentifier, e);
                // Unlike load errors, failures here, including exceptions thrown by handlers, are
                // logged and rethrown.
                throw;
            }
        }

        public void SubscribeSettingsChanged<T>(SettingsChangedHandler<T> action) 
            where T : ISettingsObject
        {
            var key = GetKey<T>();
            _eventHandlerList.AddHandler(key, action);
        }

        public void UnsubscribeSettingsChanged<T>(SettingsChangedHandler<T> action)
            where T : ISettingsObject
        {
            var key = GetKey<T>();
            _eventHandlerList.RemoveHandler(key, action);
        }

        private void OnSettingsChanged<T>(T oldValue, T newValue) 
            where T : ISettingsObject
        {
            var e = new SettingsChangedEventsArgs<T>(oldValue, newValue);
            OnSettingsChanged(e);
        }

        private void OnSettingsChanged<T>(SettingsChangedEventsArgs<T> e) 
            where T : ISettingsObject
        {
            // With no subscribers the lookup yields null and nothing is called.
            GetHandler<T>()?.Invoke(this, e);
        }

        private SettingsChangedHandler<T> GetHandler<T>() 
            where T : ISettingsObject
        {
            var key = GetKey<T>();
            return _eventHandlerList[key] as SettingsChangedHandler<T>;
        }

        private static string GetKey<T>() 
            where T : ISettingsObject
        {
            // Instantiates T only to read its identifier; a T without a public parameterless
            // constructor makes this throw.
            var instance = Activator.CreateInstance<T>();
            return instance.SettingsTypeIdentifier;
        }

        private string GetPath<T>() where T : class, ISettingsObject, new()
        {
            var instance = new T();
            return GetPath(instance.SettingsTypeIdentifier);
        }

        private string GetPath(ISettingsObject settingsObject)
        {
            return GetPath(settingsObject.SettingsTypeIdentifier);
        }

        private static string GetPath(string settingsTypeIdentifier)
        {
            string commonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            return Path.Combine(commonAppDataPath, "Evvovik", "DeviceManager", "Settings", GetFileName(settingsTypeIdentifier));
        }

        private static string GetFileName(string settingsTypeIdentifier)
        {
            return settingsTypeIdentifier + ".xml";
        }

        private void SaveSettingsInternal(ISettingsObject settingsObject)
        {
            if (settingsObject == null)
                return;

            XmlUtil.WriteToXmlFile(GetPath(settingsObject), settingsObject);
        }
    }
}
