using System;
using System.ComponentModel;

namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    /// <summary>
    /// IDPComponentMetadata. If it is changed in one place, it must be changed at any other place!
    /// </summary>
    public interface IDPComponentMetadata
    {
        /// <summary>
        /// Must stay in line with the properties of DPComponentAttribute, because MEF builds this
        /// view from the attribute's metadata.
        /// </summary>
        Type ComponentType { get; }

        [DefaultValue(true)]
        bool OverwritesInput { get; }

        [DefaultValue(1)]
        int ReqVersion { get; }

        [DefaultValue(true)]
        bool AcceptImageStack { get; }

        [DefaultValue(GPU_OPTIONS.None)]
        GPU_OPTIONS UseGpu { get; }
    }
}
