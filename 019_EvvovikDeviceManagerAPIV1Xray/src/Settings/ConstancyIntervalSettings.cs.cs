/*
 * Keeps a list of interval settings, each keyed by a Guid TypeKey, plus a flag for checking on
 * system start, and offers lookup, update, add and remove by key. Update and remove both go
 * through GetIntervalSetting, so an empty key, a null or empty list, or an unknown key makes them
 * do nothing. Equality compares the list entry by entry, in order, together with the flag.
 * SettingsTypeIdentifier is computed and is not written to XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Evvovik.DeviceManager.API.V1.Common.Settings;

namespace Evvovik.DeviceManager.API.V1.Xray.Settings
{
    public class ConstancyIntervalSettings : ISettingsObject, IEquatable<ConstancyIntervalSettings>
    {
        public List<IntervalSetting> IntervalSettingsList { get; set; } = new List<IntervalSetting>();

        public bool CheckOnSystemStart { get; set; } = true;

        [XmlIgnore] public string SettingsTypeIdentifier => "ConstancyInterval";

        /// <summary>
        /// Returns the keys in list order, or a new empty list when IntervalSettingsList is null,
        /// so callers never get null.
        /// </summary>
        public List<Guid> GetIntervalTypeKeys()
        {
            if (IntervalSettingsList != null)
            {
                return IntervalSettingsList.Select(it => it.TypeKey).ToList();
            }

            return new List<Guid>();
        }

        /// <summary>
        /// Changes only an entry that already exists, in place; an unknown key is ignored and no
        /// entry is added.
        /// </summary>
        public void UpdateIntervalSetting(Guid typeKey, int value, IntervalSettingsUnit unit)
        {
            IntervalSetting existingItem = GetIntervalSetting(typeKey);
            if (existingItem != null)
            {
                existingItem.Value = value;
                existingItem.Unit = unit;
            }
        }

        /// <summary>
        /// Returns null for Guid.Empty, for a null or empty list, or when no entry matches. If two
        /// entries share the key, SingleOrDefault throws InvalidOperationException.
        /// </summary>
        public IntervalSetting GetIntervalSetting(Guid typeKey)
        {
            if (typeKey != Guid.Empty && IntervalSettingsList != null && IntervalSettingsList.Any())
            {
                return IntervalSettingsList.Where(it => it.TypeKey == typeKey).SingleOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Duplicates are caught only through Contains, which uses IntervalSetting's own equality
        /// and does not check TypeKey.
        /// </summary>
        public void AddIntervalSetting(IntervalSetting setting)
        {
            if (!IntervalSettingsList.Contains(setting))
            {
                IntervalSettingsList.Add(setting);
            }
        }

        /// <summary>
        /// Returns false when the key is not found, because then nothing was removed.
        /// </summary>
        public bool RemoveIntervalSetting(Guid typeKey)
        {
            bool retVal = false;

            IntervalSetting setting = GetIntervalSetting(typeKey);
            if (setting != null)
            {
                retVal = IntervalSettingsList.Remove(setting);
            }

            return retVal;
        }
        
        public override string ToString()
        {
            return $"{SettingsTypeIdentifier} | IntervalSettings: {IntervalSettingsList?.Count} | {nameof(CheckOnSystemStart)}: {CheckOnSystemStart}";
        }
        
        public bool Equals(ConstancyIntervalSettings other)
        {
            if (other == null)
            {
                return false;
            }

            // Lists are compared entry by entry on TypeKey, Value and Unit.
            return IntervalListsEqual(IntervalSettingsList, other.IntervalSettingsList) && CheckOnSystemStart == other.CheckOnSystemStart;
        }

        /// <summary>
        /// Two null lists count as equal and one null list does not. Because Zip pairs entries by
        /// position, [A, B] and [B, A] are unequal.
        /// </summary>
        private static bool IntervalListsEqual(List<IntervalSetting> first, List<IntervalSetting> second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }

            return first.Count == second.Count
                && first.Zip(second, (a, b) => ReferenceEquals(a, b)
                    || (a != null && b != null && a.TypeKey == b.TypeKey && a.Value == b.Value && a.Unit == b.Unit))
                    .All(same => same);
        }
    }
}
