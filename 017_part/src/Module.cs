/*
 * Translates values between two parallel sets of types: one set used by the managed plugin code
 * (the Defs wrappers, the Interop types and the PostProcessing parameter enums), and the set that
 * the unsafe pointer helpers and the ToNative results belong to. Each enum pair has its own switch
 * method that maps members by name, so the two enums' numeric values never need to line up.
 * ToManaged overloads convert toward the managed side, and ToNative overloads convert back. The C#
 * compiler picks the right overload from the argument's static type. The helpers are static and
 * share no state, so they can be called in any order.
 */
using System;
using System.Runtime.InteropServices;
using Defs = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;
using Interop = Evvovik.DataProcessing.Plugins.AjatCorrections.Interop;
using PostProcessing = Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter.AjatFrameCorrectorParameter.PostProcessingParameter;

/// <summary>
/// Holds no fields or instances; every member is a static conversion or guard helper.
/// </summary>
internal class Module
{
    /// <summary>
    /// Reads a null-terminated ANSI string at the given address into a new managed string.
    /// Marshal.PtrToStringAnsi returns null when the pointer is zero. A non-zero pointer must stay
    /// valid and terminated until the call returns.
    /// </summary>
    internal static unsafe string CharToStringAnsi(sbyte* pszString)
    {
        var pointer = new IntPtr(pszString);
        return Marshal.PtrToStringAnsi(pointer);
    }

    /// <summary>
    /// Null guard that returns its argument unchanged, so callers can validate and use the
    /// parameters in one expression. The exception reports the parameter name as
    /// "calibrationParams", not the C# name "params".
    /// </summary>
    internal static Interop.Parameter.FFPAjatWrapperCalibrationParams EnsureCalibrationParams(Interop.Parameter.FFPAjatWrapperCalibrationParams @params)
    {
        if (@params == null)
        {
            throw new ArgumentNullException("calibrationParams");
        }

        return @params;
    }

    /// <summary>
    /// Builds a fresh managed result item and copies only NumMaskedPixels from the pointed-to item.
    /// The pointer is dereferenced without a check, so it must point at a valid item.
    /// </summary>
    internal static unsafe Interop.CalibrationResult.MaskedPixelResultItem ToManaged(AjatMaskedPixelResultItem* input)
    {
        var result = new Interop.CalibrationResult.MaskedPixelResultItem();
        result.NumMaskedPixels = input->NumMaskedPixels;
        return result;
    }

    /// <summary>
    /// Mapping goes by member name: Dark becomes Dark and Flat becomes Flat, whatever integers back
    /// them. An enum variable can hold any integer, so a value cast from a number outside the five
    /// members reaches the default case and throws ArgumentException.
    /// </summary>
    internal static Defs.AjatFrameTypeWrapper ToManaged(AjatFrameType frameType)
    {
        switch (frameType)
        {
            case AjatFrameType.Undefined:
                return Defs.AjatFrameTypeWrapper.Undefined;
            case AjatFrameType.Dark:
                return Defs.AjatFrameTypeWrapper.Dark;
            case AjatFrameType.Flat:
                return Defs.AjatFrameTypeWrapper.Flat;
            case AjatFrameType.Object:
                return Defs.AjatFrameTypeWrapper.Object;
            case AjatFrameType.Reference:
                return Defs.AjatFrameTypeWrapper.Reference;
            default:
                throw new ArgumentException("Unknown AjatFrameType");
        }
    }

    /// <summary>
    /// Covers all five reorder states, including Undefined and Overflow. It is the counterpart of
    /// ToNative at 231, so converting a listed state there and back returns the same member.
    /// </summary>
    internal static Defs.AjatReorderFrameStateWrapper ToManaged(AjatReorderFrameState state)
    {
        switch (state)
        {
            case AjatReorderFrameState.Undefined:
                return Defs.AjatReorderFrameStateWrapper.Undefined;
            case AjatReorderFrameState.Empty:
                return Defs.AjatReorderFrameStateWrapper.Empty;
            case AjatReorderFrameState.Partial:
                return Defs.AjatReorderFrameStateWrapper.Partial;
            case AjatReorderFrameState.Complete:
                return Defs.AjatReorderFrameStateWrapper.Complete;
            case AjatReorderFrameState.Overflow:
                return Defs.AjatReorderFrameStateWrapper.Overflow;
            default:
                throw new ArgumentException("Unknown AjatReorderFrameState");
        }
    }

    /// <summary>
    /// Panoramic, Cephalometric, PanoramicExtended and Undefined are mapped. Any other sensor value
    /// throws, so a new member added to the source enum fails here until a case is added.
    /// </summary>
    internal static Defs.AjatSensorTypeWrapper ToManaged(AjatSensorType sensorType)
    {
        switch (sensorType)
        {
            case AjatSensorType.Undefined:
                return Defs.AjatSensorTypeWrapper.Undefined;
            case AjatSensorType.Panoramic:
                return Defs.AjatSensorTypeWrapper.Panoramic;
            case AjatSensorType.Cephalometric:
                return Defs.AjatSensorTypeWrapper.Cephalometric;
            case AjatSensorType.PanoramicExtended:
                return Defs.AjatSensorTypeWrapper.PanoramicExtended;
            default:
                throw new ArgumentException("Unknown AjatSensorType");
        }
    }

    /// <summary>
    /// Unlike every other converter in this class, an unlisted status does not throw. It falls
    /// through to Interop.AjatFrameGapCorrectionStatus.Unknown, so an unexpected status code is
    /// returned to the caller as a value, not as an exception.
    /// </summary>
    internal static Interop.AjatFrameGapCorrectionStatus ToManaged(AjatFrameGapCorrectionStatus status)
    {
        switch (status)
        {
            case AjatFrameGapCorrectionStatus.NotCorrected:
                return Interop.AjatFrameGapCorrectionStatus.NotCorrected;
            case AjatFrameGapCorrectionStatus.Corrected:
                return Interop.AjatFrameGapCorrectionStatus.Corrected;
            case AjatFrameGapCorrectionStatus.PartiallyCorrected:
                return Interop.AjatFrameGapCorrectionStatus.PartiallyCorrected;
            case AjatFrameGapCorrectionStatus.Failed:
                return Interop.AjatFrameGapCorrectionStatus.Failed;
            default:
                return Interop.AjatFrameGapCorrectionStatus.Unknown;
        }
    }

    /// <summary>
    /// Undefined is listed as an explicit case, so it converts to the target's Undefined. Only
    /// values outside the four named members throw.
    /// </summary>
    internal static AjatSignalLimiter ToNative(Defs.AjatSignalLimiterWrapper signalLimiter)
    {
        switch (signalLimiter)
        {
            case Defs.AjatSignalLimiterWrapper.None:
                return AjatSignalLimiter.None;
            case Defs.AjatSignalLimiterWrapper.Low:
                return AjatSignalLimiter.Low;
            case Defs.AjatSignalLimiterWrapper.High:
                return AjatSignalLimiter.High;
            case Defs.AjatSignalLimiterWrapper.Undefined:
                return AjatSignalLimiter.Undefined;
            default:
                throw new ArgumentException("Unknown AjatSignalLimiter");
        }
    }

    /// <summary>
    /// Converts the two-state consistency switch plus Undefined. For example, On maps to
    /// AjatCheckConsistency.On, and a numeric value such as one cast from 7 that matches no member
    /// throws ArgumentException.
    /// </summary>
    internal static AjatCheckConsistency ToNative(Defs.AjatCheckConsistencyWrapper checkConsistency)
    {
        switch (checkConsistency)
        {
            case Defs.AjatCheckConsistencyWrapper.Off:
                return AjatCheckConsistency.Off;
            case Defs.AjatCheckConsistencyWrapper.On:
                return AjatCheckConsistency.On;
            case Defs.AjatCheckConsistencyWrapper.Undefined:
                return AjatCheckConsistency.Undefined;
            default:
                throw new ArgumentException("Unknown AjatCheckConsistency");
        }
    }

    /// <summary>
    /// Row, Column, RowGap, ColumnGap and Undefined each map to the member of the same name. The
    /// gap variants are separate cases, so RowGap never turns into Row.
    /// </summary>
    internal static AjatMaskedLineType ToNative(Defs.AjatMaskedLineTypeWrapper type)
    {
        switch (type)
        {
            case Defs.AjatMaskedLineTypeWrapper.Row:
                return AjatMaskedLineType.Row;
            case Defs.AjatMaskedLineTypeWrapper.Column:
                return AjatMaskedLineType.Column;
            case Defs.AjatMaskedLineTypeWrapper.RowGap:
                return AjatMaskedLineType.RowGap;
            case Defs.AjatMaskedLineTypeWrapper.ColumnGap:
                return AjatMaskedLineType.ColumnGap;
            case Defs.AjatMaskedLineTypeWrapper.Undefined:
                return AjatMaskedLineType.Undefined;
            default:
                throw new ArgumentException("Unknown AjatMaskedLineType");
        }
    }

    /// <summary>
    /// Accepts None, Mean, Median and Undefined. Any other value throws ArgumentException carrying
    /// the target type's name.
    /// </summary>
    internal static AjatGapPreProcessingMethod ToNative(Defs.AjatGapPreProcessingMethodWrapper value)
    {
        switch (value)
        {
            case Defs.AjatGapPreProcessingMethodWrapper.None:
                return AjatGapPreProcessingMethod.None;
            case Defs.AjatGapPreProcessingMethodWrapper.Mean:
                return AjatGapPreProcessingMethod.Mean;
            case Defs.AjatGapPreProcessingMethodWrapper.Median:
                return AjatGapPreProcessingMethod.Median;
            case Defs.AjatGapPreProcessingMethodWrapper.Undefined:
                return AjatGapPreProcessingMethod.Undefined;
            default:
                throw new ArgumentException("Unknown AjatGapPreProcessingMethod");
        }
    }

    /// <summary>
    /// Only None, Linear and Undefined exist on the source side here, so any other underlying value
    /// is rejected with an ArgumentException.
    /// </summary>
    internal static AjatGapLinearizationMethod ToNative(Defs.AjatGapLinearizationMethodWrapper value)
    {
        switch (value)
        {
            case Defs.AjatGapLinearizationMethodWrapper.None:
                return AjatGapLinearizationMethod.None;
            case Defs.AjatGapLinearizationMethodWrapper.Linear:
                return AjatGapLinearizationMethod.Linear;
            case Defs.AjatGapLinearizationMethodWrapper.Undefined:
                return AjatGapLinearizationMethod.Undefined;
            default:
                throw new ArgumentException("Unknown AjatGapLinearizationMethod");
        }
    }

    /// <summary>
    /// Maps Raw and Corrected, plus Undefined, to the identically named target members. Other
    /// values throw.
    /// </summary>
    internal static AjatImageType ToNative(Defs.AjatImageTypeWrapper value)
    {
        switch (value)
        {
            case Defs.AjatImageTypeWrapper.Raw:
                return AjatImageType.Raw;
            case Defs.AjatImageTypeWrapper.Corrected:
                return AjatImageType.Corrected;
            case Defs.AjatImageTypeWrapper.Undefined:
                return AjatImageType.Undefined;
            default:
                throw new ArgumentException("Unknown AjatImageType");
        }
    }

    /// <summary>
    /// Just two source members are handled, Interpolation and Undefined. Every other value,
    /// whatever its number, reaches the default branch and throws.
    /// </summary>
    internal static AjatGapCorrectionMethod ToNative(Defs.AjatGapCorrectionMethodWrapper value)
    {
        switch (value)
        {
            case Defs.AjatGapCorrectionMethodWrapper.Interpolation:
                return AjatGapCorrectionMethod.Interpolation;
            case Defs.AjatGapCorrectionMethodWrapper.Undefined:
                return AjatGapCorrectionMethod.Undefined;
            default:
                throw new ArgumentException("Unknown AjatGapCorrectionMethod");
        }
    }

    /// <summary>
    /// The source enum here is Defs.AjatGapFillingOption and the target is GapFillingOption,
    /// neither with a Wrapper suffix. Zero, Interpolate and Undefined map by name, and anything
    /// else throws.
    /// </summary>
    internal static GapFillingOption ToNative(Defs.AjatGapFillingOption value)
    {
        switch (value)
        {
            case Defs.AjatGapFillingOption.Zero:
                return GapFillingOption.Zero;
            case Defs.AjatGapFillingOption.Interpolate:
                return GapFillingOption.Interpolate;
            case Defs.AjatGapFillingOption.Undefined:
                return GapFillingOption.Undefined;
            default:
                throw new ArgumentException("Unknown GapFillingOption");
        }
    }

    /// <summary>
    /// Reverse of the ToManaged overload at 52. The cases are listed in a different order, but a
    /// switch matches on the value, so order has no effect on the result.
    /// </summary>
    internal static AjatReorderFrameState ToNative(Defs.AjatReorderFrameStateWrapper value)
    {
        switch (value)
        {
            case Defs.AjatReorderFrameStateWrapper.Empty:
                return AjatReorderFrameState.Empty;
            case Defs.AjatReorderFrameStateWrapper.Partial:
                return AjatReorderFrameState.Partial;
            case Defs.AjatReorderFrameStateWrapper.Complete:
                return AjatReorderFrameState.Complete;
            case Defs.AjatReorderFrameStateWrapper.Overflow:
                return AjatReorderFrameState.Overflow;
            case Defs.AjatReorderFrameStateWrapper.Undefined:
                return AjatReorderFrameState.Undefined;
            default:
                throw new ArgumentException("Unknown AjatReorderFrameState");
        }
    }

    /// <summary>
    /// Reverse of the ToManaged overload at 33, with Undefined checked last. Order does not matter,
    /// because each case matches exactly one member.
    /// </summary>
    internal static AjatFrameType ToNative(Defs.AjatFrameTypeWrapper value)
    {
        switch (value)
        {
            case Defs.AjatFrameTypeWrapper.Dark:
                return AjatFrameType.Dark;
            case Defs.AjatFrameTypeWrapper.Flat:
                return AjatFrameType.Flat;
            case Defs.AjatFrameTypeWrapper.Object:
                return AjatFrameType.Object;
            case Defs.AjatFrameTypeWrapper.Reference:
                return AjatFrameType.Reference;
            case Defs.AjatFrameTypeWrapper.Undefined:
                return AjatFrameType.Undefined;
            default:
                throw new ArgumentException("Unknown AjatFrameType");
        }
    }

    /// <summary>
    /// Reverse of the ToManaged overload at 71. For example, Cephalometric converted with 71 and
    /// then with this method gives back Cephalometric.
    /// </summary>
    internal static AjatSensorType ToNative(Defs.AjatSensorTypeWrapper sensorType)
    {
        switch (sensorType)
        {
            case Defs.AjatSensorTypeWrapper.Panoramic:
                return AjatSensorType.Panoramic;
            case Defs.AjatSensorTypeWrapper.Cephalometric:
                return AjatSensorType.Cephalometric;
            case Defs.AjatSensorTypeWrapper.PanoramicExtended:
                return AjatSensorType.PanoramicExtended;
            case Defs.AjatSensorTypeWrapper.Undefined:
                return AjatSensorType.Undefined;
            default:
                throw new ArgumentException("Unknown AjatSensorType");
        }
    }

    /// <summary>
    /// Nine calibration methods are mapped one to one. For example, OffsetGain becomes
    /// AjatCalibrationMethod.OffsetGain as its own member, not as a combination of Offset and Gain.
    /// An unlisted value throws.
    /// </summary>
    internal static AjatCalibrationMethod ToNative(Defs.AjatCalibrationMethodWrapper value)
    {
        switch (value)
        {
            case Defs.AjatCalibrationMethodWrapper.Offset:
                return AjatCalibrationMethod.Offset;
            case Defs.AjatCalibrationMethodWrapper.Gain:
                return AjatCalibrationMethod.Gain;
            case Defs.AjatCalibrationMethodWrapper.OffsetGain:
                return AjatCalibrationMethod.OffsetGain;
            case Defs.AjatCalibrationMethodWrapper.Defects:
                return AjatCalibrationMethod.Defects;
            case Defs.AjatCalibrationMethodWrapper.Full:
                return AjatCalibrationMethod.Full;
            case Defs.AjatCalibrationMethodWrapper.GapOffset:
                return AjatCalibrationMethod.GapOffset;
            case Defs.AjatCalibrationMethodWrapper.Lines:
                return AjatCalibrationMethod.Lines;
            case Defs.AjatCalibrationMethodWrapper.Pixels:
                return AjatCalibrationMethod.Pixels;
            case Defs.AjatCalibrationMethodWrapper.Undefined:
                return AjatCalibrationMethod.Undefined;
            default:
                throw new ArgumentException("Unknown AjatCalibrationMethod");
        }
    }

    /// <summary>
    /// Takes the gap correction enum nested in the post-processing parameter, not a Defs wrapper.
    /// Linear, Cubic, Median, Mean and Undefined map to AjatFrameGapCorrectionMethod, and other
    /// values throw.
    /// </summary>
    internal static AjatFrameGapCorrectionMethod ToNative(PostProcessing.GapCorrectionMethodEnum value)
    {
        switch (value)
        {
            case PostProcessing.GapCorrectionMethodEnum.Linear:
                return AjatFrameGapCorrectionMethod.Linear;
            case PostProcessing.GapCorrectionMethodEnum.Cubic:
                return AjatFrameGapCorrectionMethod.Cubic;
            case PostProcessing.GapCorrectionMethodEnum.Median:
                return AjatFrameGapCorrectionMethod.Median;
            case PostProcessing.GapCorrectionMethodEnum.Mean:
                return AjatFrameGapCorrectionMethod.Mean;
            case PostProcessing.GapCorrectionMethodEnum.Undefined:
                return AjatFrameGapCorrectionMethod.Undefined;
            default:
                throw new ArgumentException("Unknown AjatFrameGapCorrectionMethod");
        }
    }

    /// <summary>
    /// Mean, Median and Linear also appear in the gap method enum at 313. They are distinct types,
    /// though, and the argument's type alone decides which overload runs. Mean passed as
    /// GlobalCorrectionMethodEnum becomes AjatGlobalFrameCorrectionMethod.Mean, never the gap
    /// method.
    /// </summary>
    internal static AjatGlobalFrameCorrectionMethod ToNative(PostProcessing.GlobalCorrectionMethodEnum value)
    {
        switch (value)
        {
            case PostProcessing.GlobalCorrectionMethodEnum.Mean:
                return AjatGlobalFrameCorrectionMethod.Mean;
            case PostProcessing.GlobalCorrectionMethodEnum.Median:
                return AjatGlobalFrameCorrectionMethod.Median;
            case PostProcessing.GlobalCorrectionMethodEnum.Linear:
                return AjatGlobalFrameCorrectionMethod.Linear;
            case PostProcessing.GlobalCorrectionMethodEnum.Polynomial:
                return AjatGlobalFrameCorrectionMethod.Polynomial;
            case PostProcessing.GlobalCorrectionMethodEnum.Undefined:
                return AjatGlobalFrameCorrectionMethod.Undefined;
            default:
                throw new ArgumentException("Unknown AjatGlobalFrameCorrectionMethod");
        }
    }
}
