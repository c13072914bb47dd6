using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Base for parameters carrying a debug output path; debug output counts as enabled only while
    /// that path is non-empty.
    /// </summary>
    public abstract class BasicExtraDebugOutputParameter : IExtraDebugOutputParameter
    {
        private string _debugOutPath = string.Empty;

        /// <inheritdoc />
        public string DebugOutPath
        {
            get => _debugOutPath;
            set
            {
                // Null or empty input is ignored, so a path once set can never be cleared through
                // this setter.
                if (!string.IsNullOrEmpty(value))
                {
                    _debugOutPath = SecurityCodeCheck.CheckAndTrimSecuritySuffix(value);
                }
            }
        }

        /// <summary>
        /// Always returns false. Prevents serailize of <see cref="DebugOutPath"/>.
        /// </summary>
        public bool ShouldSerializeDebugOutPath()
        {
            return false; // NEVER EVER OUTPUT THE PATH IN XML
        }

        /// <inheritdoc />
        public virtual bool IsExtraDebugOutputOk()
        {
            return !string.IsNullOrEmpty(DebugOutPath);
        }
    }
}
