using System;
using System.ComponentModel.Composition;


namespace Evvovik.DataProcessing.Base.ComponentTypes
{
    /// <summary>
    /// DPComponentAttribute, which is used for DPComponents.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class DPComponentAttribute : ExportAttribute, IDPComponentMetadata
    {
        /// <summary>
        /// Marks a class as a MEF export of IDPComponent. The defaults match the DefaultValue
        /// attributes on IDPComponentMetadata.
        /// </summary>
        public DPComponentAttribute() :
            base(typeof(IDPComponent))
        {
            ReqVersion = 1;
            ComponentType = null;
            OverwritesInput = true;
            AcceptImageStack = true;
            UseGpu = GPU_OPTIONS.None;
        }

        /// <summary>
        /// False: image stacks are handed to this component slice by slice.
        /// </summary>
        public bool AcceptImageStack { get; set; }

        /// <summary>
        /// How the component uses the GPU; Mandatory makes its jobs run under the shared GPU lock.
        /// </summary>
        public GPU_OPTIONS UseGpu { get; set; }


        public Type ComponentType { get; set; }


        public bool OverwritesInput { get; set; }


        public int ReqVersion { get; set; }
    }
}
