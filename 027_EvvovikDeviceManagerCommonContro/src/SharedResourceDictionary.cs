using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Evvovik.DeviceManager.Common.Controls
{
    /// <summary>
    /// List of sharable resources
    /// </summary>
    public class SharedResourceDictionary : ResourceDictionary
    {
        /// <summary>
        /// Static list of ResourceDictionary, one for each URI location
        /// </summary>
        private static readonly Dictionary<Uri, ResourceDictionary> SharedDictionaries = new Dictionary<Uri, ResourceDictionary>();

        /// <summary>
        /// Keep track of URI location.
        /// </summary>
        private Uri _sharedSourceUri;

        /// <summary>
        /// Read from the default metadata of the design-mode property, so the value is fixed once
        /// per process and reflects whether the code runs inside a designer.
        /// </summary>
        private static readonly bool IsInDesignerMode = (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue;

        /// <summary>
        /// Ensure the ResourceDictionary is only loaded once and
        /// referenced multiple times instead of initialized multiple times.
        /// </summary>
        public new Uri Source
        {
            // Returns the URI last assigned, not base.Source; for a cached URI base.Source is
            // never set on this instance.
            get => _sharedSourceUri;
            set
            {
                // Do nothing if no actual value updated
                if (_sharedSourceUri == value)
                    return;

                // Stored before the cache lookup, so a repeated assignment of the same URI returns
                // early and never merges the cached dictionary twice.
                _sharedSourceUri = value;

                // Check if dictionary not already exists in list
                if (!SharedDictionaries.ContainsKey(value))
                {
                    // Load in memory
                    // ReSharper disable once RedundantBaseQualifier
                    base.Source = value;

                    // Do not cache if dictionary will NOT be loaded in the Designer
                    if (!IsInDesignerMode)
                    {
                        // Add loaded dictionary to the list
                        SharedDictionaries.Add(value, this);
                    }
                }
                else
                {
                    // Do NOT load but retrieve ResourceDictionary from cache
                    MergedDictionaries.Add(SharedDictionaries[value]);
                }

            }
        }
    }
}
