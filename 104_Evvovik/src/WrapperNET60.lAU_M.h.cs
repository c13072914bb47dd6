/*
 * Opaque 16-byte native block flagged UnsafeValueType, with five nested 4-byte explicit-layout
 * types of identical shape, each holding an int at offset 0 and declaring a 4-byte nested struct
 * with one short.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
[UnsafeValueType]
internal struct _EVENT_DATA_DESCRIPTOR
{
    private long _value;

    /// <summary>
    /// The int at offset 0 fills all 4 bytes; the nested struct is only a type declaration, not a
    /// field, so it adds nothing to this size.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    [NativeCppClass]
    internal struct DescriptorUnionA
    {
        [FieldOffset(0)]
        private int _value;

        /// <summary>
        /// Size 4 pads beyond its 2-byte short, matching the enclosing union's width.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        [NativeCppClass]
        internal struct DescriptorUnionAShort
        {
            private short _value;
        }
    }

    /// <summary>
    /// Same 4-byte shape as DescriptorUnionA, and the C, D and E unions below repeat it.
    /// </summary>
    [NativeCppClass]
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct DescriptorUnionB
    {
        [FieldOffset(0)]
        private int _value;

        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct DescriptorUnionBShort
        {
            private short _value;
        }
    }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    [NativeCppClass]
    internal struct DescriptorUnionC
    {
        [FieldOffset(0)]
        private int _value;

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        [NativeCppClass]
        internal struct DescriptorUnionCShort
        {
            private short _value;
        }
    }

    [NativeCppClass]
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    internal struct DescriptorUnionD
    {
        [FieldOffset(0)]
        private int _value;

        [NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        internal struct DescriptorUnionDShort
        {
            private short _value;
        }
    }

    [StructLayout(LayoutKind.Explicit, Size = 4)]
    [NativeCppClass]
    internal struct DescriptorUnionE
    {
        [FieldOffset(0)]
        private int _value;

        [StructLayout(LayoutKind.Sequential, Size = 4)]
        [NativeCppClass]
        internal struct DescriptorUnionEShort
        {
            private short _value;
        }
    }
}
