/*
 * Checks the arguments of 3D quality-check requests and sends them to evaluators for four rule
 * sets: UkHpaRpd065, Fda21Cfr1020, the QualityCheck behind the CalculateEvvovik methods, and
 * DIN6868. Most methods read a structure-element Z offset from the rotated volume's metadata and
 * wrap the volumes in a matching ExposureData. That ExposureData then goes to an acceptance or
 * constancy checker. The generic element type follows the voxel precision the inputs report:
 * ushort is tried first, then float, and NotSupportedException is thrown when no branch matches.
 * Constancy variants also take the parameters of an earlier acceptance step and pass them on
 * unchanged. Infrastructure and Log are the only members, both get-only, so calls share no mutable
 * state held by this class.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.Fda21Cfr1020;
using Evvovik.DPEvaluation.DIN6868;
using Evvovik.DPEvaluation.Shared.IO;
using Evvovik.DPEvaluation.UkHpaRpd065;
using Evvovik.DPEvaluation.UkHpaRpd065.Steps;
using Evvovik.DPEvaluation.PhantomDIN;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.Phobos.Common.Results;
  
// Ignore Spelling: UK

// ReSharper disable once CheckNamespace
namespace Evvovik.DPEvaluation;

/// <summary>
/// Each call builds new checker and ExposureData objects, so no evaluation result is kept on the
/// instance between calls.
/// </summary>
public sealed class DPEvaluation : IEvaluationModule, IEvaluationModuleConvenience
{
  #region Methods

  /// <summary>
  /// Acceptance under UkHpaRpd065 using two volumes. The rotated volume supplies the voxels, the
  /// metadata cache and the Z offset. The original volume goes in as the last ExposureData
  /// argument.
  /// </summary>
  public UK3DEvalResult CalculateUkAcceptanceResult(QualityCheckDefinition definition, IVolumeWithMetaData originalVolume, IVolumeWithMetaData rotatedVolume)
  {
    // A definition whose VolumeSize is Unused gets the same exception as a null one. VolumeSize is
    // passed to both the checker and ExposureData below.
    if(definition == null || (definition != null && definition.VolumeSize == VolumeSize.Unused))
    {
      throw new ArgumentNullException("Parameter definition cannot be null and must have a volume size.");
    }
    if(originalVolume == null)
    {
      throw new ArgumentNullException("Parameter originalVolume cannot be null.");
    }
    if(rotatedVolume == null)
    {
      throw new ArgumentNullException("Parameter rotatedVolume cannot be null.");
    }
 
    // The offset comes from the rotated volume, never from the original. 0 is given as the
    // fallback value when the entry is absent.
    var structureElementOffsetZ = rotatedVolume.GetMetaData<double>("QualityCheck3D_ZPosMM_StructureElement", 0d).value;

    var acceptanceCheck = new UkHpaRpd065.AcceptanceCheck(definition.VolumeSize);

    // Both volumes must report the same precision, and ushort is tested before float. Example: an
    // original ushort volume with a rotated float volume matches neither branch and ends at the
    // NotSupportedException below.
    if(originalVolume.HasPrecision<ushort>() && rotatedVolume.HasPrecision<ushort>())
    {
      // AsVolume is called only for the precision that HasPrecision has just confirmed for that
      // same volume.
      ExposureData<ushort> exposureData = new ExposureData<ushort>(definition.VolumeSize, rotatedVolume.AsVolume<ushort>(), structureElementOffsetZ, rotatedVolume.MetaDataCache, originalVolume.AsVolume<ushort>());

      return acceptanceCheck.CalculateAcceptanceCheck<ushort>(exposureData);
    }
    if(originalVolume.HasPrecision<float>() && rotatedVolume.HasPrecision<float>())
    {
      ExposureData<float> exposureData = new ExposureData<float>(definition.VolumeSize, rotatedVolume.AsVolume<float>(), structureElementOffsetZ, rotatedVolume.MetaDataCache, originalVolume.AsVolume<float>());

      return acceptanceCheck.CalculateAcceptanceCheck<float>(exposureData);
    }
    // Reached for mixed precisions or for any precision other than ushort and float.
    throw new NotSupportedException("Unsupported combination of input parameters.");
  }

  /// <summary>
  /// Constancy counterpart of CalculateUkAcceptanceResult. It takes the same inputs plus the
  /// earlier acceptance step parameters, which go unchanged to CalculateConstancyCheck.
  /// </summary>
  public UK3DEvalResult CalculateUkConstancyResult(QualityCheckDefinition definition, IVolumeWithMetaData originalVolume,
    IVolumeWithMetaData rotatedVolume, AcceptanceStepsParam previousCheckResult)
  {
    if(definition == null || (definition != null && definition.VolumeSize == VolumeSize.Unused))
    {
      throw new ArgumentNullException("Parameter definition cannot be null and must have a volume size.");
    }
    if(originalVolume == null)
    {
      throw new ArgumentNullException("Parameter originalVolume cannot be null.");
    }
    if(rotatedVolume == null)
    {
      throw new ArgumentNullException("Parameter rotatedVolume cannot be null.");
    }
    // The previous step parameters are checked before any metadata or voxel data is read.
    if(previousCheckResult == null)
    {
      throw new ArgumentNullException("Parameter previousCheckResult cannot be null.");
    }

    var structureElementOffsetZ = rotatedVolume.GetMetaData<double>("QualityCheck3D_ZPosMM_StructureElement", 0d).value;

    if(originalVolume.HasPrecision<ushort>() && rotatedVolume.HasPrecision<ushort>())
    {
      // Unlike the acceptance path, the checker is created inside each precision branch, so
      // nothing is constructed when the precisions are unsupported.
      var constancyCheck = new UkHpaRpd065.ConstancyCheck(definition.VolumeSize);

      var exposureData = new ExposureData<ushort>(definition.VolumeSize, rotatedVolume.AsVolume<ushort>(), structureElementOffsetZ, rotatedVolume.MetaDataCache, originalVolume.AsVolume<ushort>());

      return constancyCheck.CalculateConstancyCheck<ushort>(exposureData, previousCheckResult);
    }
    if(originalVolume.HasPrecision<float>() && rotatedVolume.HasPrecision<float>())
    {
      var constancyCheck = new UkHpaRpd065.ConstancyCheck(definition.VolumeSize);

      var exposureData = new ExposureData<float>(definition.VolumeSize, rotatedVolume.AsVolume<float>(), structureElementOffsetZ, rotatedVolume.MetaDataCache, originalVolume.AsVolume<float>());

      return constancyCheck.CalculateConstancyCheck<float>(exposureData, previousCheckResult);
    }
    throw new NotSupportedException("Unsupported combination of input parameters.");
  }
    /// <summary>
    /// Single-volume acceptance. ExposureData is built without an original volume, so only the
    /// rotated volume feeds the check.
    /// </summary>
    public UK3DEvalResult CalculateUKAcceptanceResult(QualityCheckDefinition definition, IVolumeWithMetaData rotatedVolume)
    {
        if (definition == null || (definition != null && definition.VolumeSize == VolumeSize.Unused))
        {
            throw new ArgumentNullException("Parameter definition cannot be null and must have a volume size.");
        }
        if (rotatedVolume == null)
        {
            throw new ArgumentNullException("Parameter rotatedVolume cannot be null.");
        }

        var structureElementOffsetZ = rotatedVolume.GetMetaData<double>("QualityCheck3D_ZPosMM_StructureElement", 0d).value;

        var acceptanceCheck = new UkHpaRpd065.AcceptanceCheck(definition.VolumeSize);

        // Only the rotated volume's precision chooses the branch here. There is no second volume
        // that must match it.
        if (rotatedVolume.HasPrecision<ushort>())
        {
            ExposureData<ushort> exposureData = new ExposureData<ushort>(definition.VolumeSize, rotatedVolume.AsVolume<ushort>(), structureElementOffsetZ, rotatedVolume.MetaDataCache);

            return acceptanceCheck.CalculateAcceptanceCheck<ushort>(exposureData);
        }
        if (rotatedVolume.HasPrecision<float>())
        {
            ExposureData<float> exposureData = new ExposureData<float>(definition.VolumeSize, rotatedVolume.AsVolume<float>(), structureElementOffsetZ, rotatedVolume.MetaDataCache);

            return acceptanceCheck.CalculateAcceptanceCheck<float>(exposureData);
        }
        throw new NotSupportedException("Unsupported combination of input parameters.");
    }

    /// <summary>
    /// Single-volume constancy for UkHpaRpd065. Its checks and dispatch mirror
    /// CalculateUKAcceptanceResult, with the previous step parameters added and forwarded.
    /// </summary>
    public UK3DEvalResult CalculateUKConstancyResult(QualityCheckDefinition definition, IVolumeWithMetaData rotatedVolume, AcceptanceStepsParam previousCheckResult)
    {
        if (definition == null || (definition != null && definition.VolumeSize == VolumeSize.Unused))
        {
            throw new ArgumentNullException("Parameter definition cannot be null and must have a volume size.");
        }
        if (rotatedVolume == null)
        {
            throw new ArgumentNullException("Parameter rotatedVolume cannot be null.");
        }
        if (previousCheckResult == null)
        {
            throw new ArgumentNullException("Parameter previousCheckResult cannot be null.");
        }

        // Same metadata key and fallback value as the other UK methods, read before the precision
        // dispatch.
        var structureElementOffsetZ = rotatedVolume.GetMetaData<double>("QualityCheck3D_ZPosMM_StructureElement", 0d).value;

        if (rotatedVolume.HasPrecision<ushort>())
        {
            var constancyCheck = new UkHpaRpd065.ConstancyCheck(definition.VolumeSize);

            var exposureData = new ExposureData<ushort>(definition.VolumeSize, rotatedVolume.AsVolume<ushort>(), structureElementOffsetZ, rotatedVolume.MetaDataCache);

            return constancyCheck.CalculateConstancyCheck<ushort>(exposureData, previousCheckResult);
        }
        if (rotatedVolume.HasPrecision<float>())
        {
            var constancyCheck = new UkHpaRpd065.ConstancyCheck(definition.VolumeSize);

            var exposureData = new ExposureData<float>(definition.VolumeSize, rotatedVolume.AsVolume<float>(), structureElementOffsetZ, rotatedVolume.MetaDataCache);

            return constancyCheck.CalculateConstancyCheck<float>(exposureData, previousCheckResult);
        }
        throw new NotSupportedException("Unsupported combination of input parameters.");
    }
    #endregion

    #region IEvaluationModule

    /// <summary>
    /// Acceptance under Fda21Cfr1020 on a single volume. Only ushort voxel data is handled, and no
    /// structure-element offset is read.
    /// </summary>
    public Cfr3DEvalResults Calculate21CFR1020AcceptanceResult(QualityCheckDefinition definition, IVolumeWithMetaData volume)
  {
    // An Unused VolumeSize raises NotSupportedException here, not the ArgumentNullException that
    // the UK and DIN methods use for the same case.
    if (definition != null && definition.VolumeSize == VolumeSize.Unused)
    {
      throw new NotSupportedException("Type of volume size can not be 'unused'. Volume size is needed.");
    }
    // A float volume matches nothing here and falls through to the exception below.
    if(volume.HasPrecision<ushort>())
    {
      var acceptanceCheck = new QualityCheck(definition.VolumeSize);

      // The non-generic ExposureData takes only the size, the ushort volume and the metadata
      // cache: no offset and no second volume.
      ExposureData exposureData = new ExposureData(definition.VolumeSize, volume.AsVolume<ushort>(), volume.MetaDataCache);

      return acceptanceCheck.CalculateQualityCheck(exposureData);
    }
    throw new NotSupportedException("Only volumes with precision ushort are supported");
  }

  /// <summary>
  /// Its body matches Calculate21CFR1020AcceptanceResult: the same QualityCheck and the same
  /// CalculateQualityCheck call. Both therefore return the same evaluation for the same input.
  /// </summary>
  public Cfr3DEvalResults Calculate21CFR1020ConstancyResult(QualityCheckDefinition definition, IVolumeWithMetaData volume)
  {
    if(definition != null && definition.VolumeSize == VolumeSize.Unused)
    {
      throw new NotSupportedException("Type of volume size can not be 'unused'. Volume size is needed.");
    }
    if(volume.HasPrecision<ushort>())
    {
      var acceptanceCheck = new QualityCheck(definition.VolumeSize);

      ExposureData exposureData = new ExposureData(definition.VolumeSize, volume.AsVolume<ushort>(), volume.MetaDataCache);

      return acceptanceCheck.CalculateQualityCheck(exposureData);
    }
    throw new NotSupportedException("Only volumes with precision ushort are supported");
  }

  /// <summary>
  /// Infrastructure is mandatory. When no logger is supplied a default LoggingService is created,
  /// so Log is never null inside the class.
  /// </summary>
  public DPEvaluation(Infrastructure infrastructure, ILoggingService<DPEvaluation> log = null)
  {
    Infrastructure = infrastructure ?? throw new ArgumentNullException(nameof(infrastructure));
    Log = log ?? new LoggingService<DPEvaluation>();
  }

  /// <summary>
  /// Set once in the constructor and read-only afterwards.
  /// </summary>
  private Infrastructure Infrastructure { get; }

  /// <summary>
  /// Used in ExecuteEvvovikQualityCheck to report a projection image that cannot be read.
  /// </summary>
  private ILoggingService<DPEvaluation> Log { get; }

  /// <summary>
  /// Acceptance and constancy share ExecuteEvvovikQualityCheck, so both give the same evaluation
  /// for the same input. Only float volumes are accepted.
  /// </summary>
  public Evvovik3DEvalResult CalculateEvvovikAcceptanceResult(QualityCheckDefinition definition, IVolumeWithMetaData volume, IProjectionInfo projectionImage)
  {
    if (definition != null && definition.VolumeSize == VolumeSize.Unused)
    {
      throw new NotSupportedException("Type of volume size can not be 'unused'. Volume size is needed.");
    }
    // Only float volumes go on. The projection image's element type is decided later, in
    // ExecuteEvvovikQualityCheck.
    if (volume.HasPrecision<float>())
    {
      return ExecuteEvvovikQualityCheck(definition, volume, projectionImage);
    }
    throw new NotSupportedException("Only volumes with precision float are supported");
  }

  /// <summary>
  /// Same path as CalculateEvvovikAcceptanceResult. The two are kept apart only at the interface
  /// level.
  /// </summary>
  public Evvovik3DEvalResult CalculateEvvovikConstancyResult(QualityCheckDefinition definition, IVolumeWithMetaData volume, IProjectionInfo projectionImage)
  {
    if (definition != null && definition.VolumeSize == VolumeSize.Unused)
    {
      throw new NotSupportedException("Type of volume size can not be 'unused'. Volume size is needed.");
    }
    if (volume.HasPrecision<float>())
    {
      return ExecuteEvvovikQualityCheck(definition, volume, projectionImage);
    }
    throw new NotSupportedException("Only volumes with precision float are supported");
  }

  /// <summary>
  /// The volume is always read as float, while the generic argument follows the projection image's
  /// element type. Example: an IProjectionImage&lt;ushort&gt; leads to
  /// CalculateQualityCheck&lt;ushort&gt;, and an IProjectionImage&lt;float&gt; leads to the float
  /// variant.
  /// </summary>
  private Evvovik3DEvalResult ExecuteEvvovikQualityCheck(QualityCheckDefinition definition, IVolumeWithMetaData volume, IProjectionInfo projectionImage)
  {
    // VolumeSize is read from definition here, so this call needs a non-null definition.
    var qualityCheck = new Evvovik.QualityCheck(definition.VolumeSize);
    
    // A type pattern on a null reference is false, so a null projectionImage skips both typed
    // branches.
    if (projectionImage is IProjectionImage<ushort> projectionImageUshort)
    {
      return qualityCheck.CalculateQualityCheck<ushort>(
        new Evvovik.ExposureData<ushort>(
          definition.VolumeSize,
          volume.AsVolume<float>(),
          volume.MetaDataCache,
          projectionImageUshort));
    }
    if (projectionImage is IProjectionImage<float> projectionImageFloat)
    {
      return qualityCheck.CalculateQualityCheck<float>(
        new Evvovik.ExposureData<float>(
          definition.VolumeSize,
          volume.AsVolume<float>(),
          volume.MetaDataCache,
          projectionImageFloat));
    }
    
    // Any other projection type, or null, is logged as a warning. The check then still runs as
    // float with a null projection image instead of failing.
    Log.Warning("Projection image is not readable. Continuing without projection image.");

    return qualityCheck.CalculateQualityCheck<float>(
      new Evvovik.ExposureData<float>(
        definition.VolumeSize,
        volume.AsVolume<float>(),
        volume.MetaDataCache,
        null));
  }

  /// <summary>
  /// DIN6868 acceptance using both volumes, a projection image and a measured mean dose. The dose
  /// is placed into ExposureData together with the offset and the original volume.
  /// </summary>
  public DIN3DEvalResult CalculateDIN6868AcceptanceResult(QualityCheckDefinition definition, IVolumeWithMetaData originalVolume, IVolumeWithMetaData rotatedVolume, IProjectionInfo projectionImage, double measuredMeanDose)
  {
    if (definition == null || (definition != null && definition.VolumeSize == VolumeSize.Unused))
    {
      throw new ArgumentNullException("Parameter definition cannot be null and must have a volume size.");
    }
    if (originalVolume == null)
    {
      throw new ArgumentNullException("Parameter originalVolume cannot be null.");
    }
    if (rotatedVolume == null)
    {
      throw new ArgumentNullException("Parameter rotatedVolume cannot be null.");
    }
    // The projection image must be non-null, yet below only its type is tested; it is never placed
    // into ExposureData.
    if (projectionImage == null)
    {
      throw new ArgumentNullException("Parameter projectionImage cannot be null.");
    }
    // Zero passes this check; only values below zero are rejected.
    if (measuredMeanDose < 0)
    {
      throw new ArgumentNullException("Parameter measuredMeanDose cannot be a negative number.");
    }

    var structureElementOffsetZ = rotatedVolume.GetMetaData<double>("QualityCheck3D_ZPosMM_StructureElement", 0d).value;

    // The DIN6868 checker is built without a volume size; VolumeSize reaches it only through
    // ExposureData.
    var acceptanceCheck = new DIN6868.AcceptanceCheck();

    // The ushort branch also needs the projection image to be an IImage<ushort>. Example: ushort
    // volumes with a float image skip this branch, then fail the float test below, and throw.
    if (originalVolume.HasPrecision<ushort>() && rotatedVolume.HasPrecision<ushort>() && projectionImage is IImage<ushort> projectionImageUshort)
    {
      ExposureData<ushort> exposureData = new ExposureData<ushort>(
              definition.VolumeSize,
              rotatedVolume.AsVolume<ushort>(),
              measuredMeanDose,
              structureElementOffsetZ,
              rotatedVolume.MetaDataCache,
              originalVolume.AsVolume<ushort>());

        return acceptanceCheck.CalculateAcceptanceCheck<ushort>(exposureData);

    }
    // The float branch does not test the projection image type, so any non-null image is accepted
    // with float volumes.
    if (originalVolume.HasPrecision<float>() && rotatedVolume.HasPrecision<float>())
    {
      ExposureData<float> exposureData = new ExposureData<float>(
              definition.VolumeSize,
              rotatedVolume.AsVolume<float>(),
              measuredMeanDose,
              structureElementOffsetZ,
              rotatedVolume.MetaDataCache,
              originalVolume.AsVolume<float>());

      return acceptanceCheck.CalculateAcceptanceCheck<float>(exposureData);

     }
    throw new NotSupportedException("Unsupported combination of input parameters.");
  }

  /// <summary>
  /// Monthly DIN6868 constancy. It checks the same arguments as acceptance but takes no dose: a
  /// fixed -1 fills the dose position of ExposureData, and the earlier acceptance step parameters
  /// are forwarded.
  /// </summary>
  public DIN3DEvalResult CalculateDIN6868MonthlyConstancyResult(QualityCheckDefinition definition, IVolumeWithMetaData originalVolume, IVolumeWithMetaData rotatedVolume, IProjectionInfo projectionImage, DIN6868.Steps.AcceptanceStepsParam previousQualityCheckResult)
  {
    if (definition == null || (definition != null && definition.VolumeSize == VolumeSize.Unused))
    {
      throw new ArgumentNullException("Parameter definition cannot be null and must have a volume size.");
    }
    if (originalVolume == null)
    {
      throw new ArgumentNullException("Parameter originalVolume cannot be null.");
    }
    if (rotatedVolume == null)
    {
      throw new ArgumentNullException("Parameter rotatedVolume cannot be null.");
    }
    if (projectionImage == null)
    {
      throw new ArgumentNullException("Parameter projectionImage cannot be null.");
    }
    if (previousQualityCheckResult == null)
    {
      throw new ArgumentNullException("Parameter previousQualityCheckResult cannot be null.");
    }

    var structureElementOffsetZ = rotatedVolume.GetMetaData<double>("QualityCheck3D_ZPosMM_StructureElement", 0d).value;

    // Same precision and image rules as the acceptance method: ushort also requires an
    // IImage<ushort>, while float does not test the image.
    if (originalVolume.HasPrecision<ushort>() && rotatedVolume.HasPrecision<ushort>() && projectionImage is IImage<ushort>)
    {
      var constancyCheck = new DIN6868.ConstancyCheck();
  
      var exposureData = new ExposureData<ushort>(
              definition.VolumeSize,
              rotatedVolume.AsVolume<ushort>(),
              -1,
              structureElementOffsetZ,
              rotatedVolume.MetaDataCache,
              originalVolume.AsVolume<ushort>());
  
        // The generic argument is inferred from exposureData here, and it resolves to the same
        // method that the explicit float call below uses.
        return constancyCheck.CalculateConstancyCheck(exposureData, previousQualityCheckResult);
    }
    if (originalVolume.HasPrecision<float>() && rotatedVolume.HasPrecision<float>())
    {
      var constancyCheck = new DIN6868.ConstancyCheck();

      var exposureData = new ExposureData<float>(
              definition.VolumeSize,
              rotatedVolume.AsVolume<float>(),
              -1,
              structureElementOffsetZ,
              rotatedVolume.MetaDataCache,
              originalVolume.AsVolume<float>());

      return constancyCheck.CalculateConstancyCheck<float>(exposureData, previousQualityCheckResult);

    }
    throw new NotSupportedException("Unsupported combination of input parameters.");
  }

  /// <summary>
  /// Annual DIN6868 constancy through YearlyConstancyCheck. Unlike the monthly path, it passes the
  /// caller's measuredDose into the dose position of ExposureData.
  /// </summary>
  public DIN3DEvalResult CalculateDIN6868AnnualConstancyResult(QualityCheckDefinition definition, IVolumeWithMetaData originalVolume, IVolumeWithMetaData rotatedVolume, IProjectionInfo projectionImage, DIN6868.Steps.AcceptanceStepsParam previousQualityCheckResult, double measuredDose)
  {
    if (definition == null || (definition != null && definition.VolumeSize == VolumeSize.Unused))
    {
      throw new ArgumentNullException("Parameter definition cannot be null and must have a volume size.");
    }
    if (originalVolume == null)
    {
      throw new ArgumentNullException("Parameter originalVolume cannot be null.");
    }
    if (rotatedVolume == null)
    {
      throw new ArgumentNullException("Parameter rotatedVolume cannot be null.");
    }
    if (projectionImage == null)
    {
      throw new ArgumentNullException("Parameter projectionImage cannot be null.");
    }
    if (previousQualityCheckResult == null)
    {
      throw new ArgumentNullException("Parameter previousQualityCheckResult cannot be null.");
    }

    var structureElementOffsetZ = rotatedVolume.GetMetaData<double>("QualityCheck3D_ZPosMM_StructureElement", 0d).value;

    // Same ushort-plus-IImage<ushort> requirement as the monthly and acceptance methods; the float
    // branch again ignores the image type.
    if (originalVolume.HasPrecision<ushort>() && rotatedVolume.HasPrecision<ushort>() && projectionImage is IImage<ushort>)
    {
      var constancyCheck = new YearlyConstancyCheck();
  
      var exposureData = new ExposureData<ushort>(
              definition.VolumeSize,
              rotatedVolume.AsVolume<ushort>(),
              measuredDose,
              structureElementOffsetZ,
              rotatedVolume.MetaDataCache,
              originalVolume.AsVolume<ushort>());
  
      return constancyCheck.CalculateYearlyConstancyCheck(exposureData, previousQualityCheckResult);
    }
    if (originalVolume.HasPrecision<float>() && rotatedVolume.HasPrecision<float>())
    {
      var constancyCheck = new YearlyConstancyCheck();

      var exposureData = new ExposureData<float>(
              definition.VolumeSize,
              rotatedVolume.AsVolume<float>(),
              measuredDose,
              structureElementOffsetZ,
              rotatedVolume.MetaDataCache,
              originalVolume.AsVolume<float>());

      return constancyCheck.CalculateYearlyConstancyCheck<float>(exposureData, previousQualityCheckResult);

    }
    throw new NotSupportedException("Unsupported combination of input parameters.");
  }

  /// <summary>
  /// Single-volume DIN6868 acceptance. There is no original volume or projection image, so only the
  /// rotated volume's precision chooses the branch.
  /// </summary>
  public DIN3DEvalResult CalculateDIN6868AcceptanceResult(QualityCheckDefinition definition, IVolumeWithMetaData rotatedVolume, double measuredMeanDose)
  {
    if (definition == null || (definition != null && definition.VolumeSize == VolumeSize.Unused))
    {
      throw new ArgumentNullException("Parameter definition cannot be null and must have a volume size.");
    }
    if (rotatedVolume == null)
    {
      throw new ArgumentNullException("Parameter rotatedVolume cannot be null.");
    }
    // The dose bound is the same as in the two-volume overload: zero passes, negatives are
    // rejected.
    if (measuredMeanDose < 0)
    {
      throw new ArgumentNullException("Parameter measuredMeanDose cannot be a negative number.");
    }

    var structureElementOffsetZ = rotatedVolume.GetMetaData<double>("QualityCheck3D_ZPosMM_StructureElement", 0d).value;

    var acceptanceCheck = new DIN6868.AcceptanceCheck();

    if (rotatedVolume.HasPrecision<ushort>())
    {
      ExposureData<ushort> exposureData = new ExposureData<ushort>(
              definition.VolumeSize,
              rotatedVolume.AsVolume<ushort>(),
              measuredMeanDose,
              structureElementOffsetZ,
              rotatedVolume.MetaDataCache);

      return acceptanceCheck.CalculateAcceptanceCheck<ushort>(exposureData);


    }
    if (rotatedVolume.HasPrecision<float>())
    {
      ExposureData<float> exposureData = new ExposureData<float>(
              definition.VolumeSize,
              rotatedVolume.AsVolume<float>(),
              measuredMeanDose,
              structureElementOffsetZ,
              rotatedVolume.MetaDataCache);

      return acceptanceCheck.CalculateAcceptanceCheck<float>(exposureData);
     }
    throw new NotSupportedException("Unsupported combination of input parameters.");
  }

  /// <summary>
  /// Single-volume monthly constancy. Here 0, not the -1 of the two-volume overload, fills the dose
  /// position of ExposureData.
  /// </summary>
  public DIN3DEvalResult CalculateDIN6868MonthlyConstancyResult(QualityCheckDefinition definition, IVolumeWithMetaData rotatedVolume, DIN6868.Steps.AcceptanceStepsParam previousQualityCheckResult)
  {
    if (definition == null || (definition != null && definition.VolumeSize == VolumeSize.Unused))
    {
      throw new ArgumentNullException("Parameter definition cannot be null and must have a volume size.");
    }
    if (rotatedVolume == null)
    {
      throw new ArgumentNullException("Parameter rotatedVolume cannot be null.");
    }
    if (previousQualityCheckResult == null)
    {
      throw new ArgumentNullException("Parameter previousQualityCheckResult cannot be null.");
    }

    var structureElementOffsetZ = rotatedVolume.GetMetaData<double>("QualityCheck3D_ZPosMM_StructureElement", 0d).value;

    // The checker is created per branch, as in the two-volume monthly method.
    if (rotatedVolume.HasPrecision<ushort>())
    {
      var constancyCheck = new DIN6868.ConstancyCheck();

      var exposureData = new ExposureData<ushort>(
              definition.VolumeSize,
              rotatedVolume.AsVolume<ushort>(),
              0,
              structureElementOffsetZ,
              rotatedVolume.MetaDataCache);

      return constancyCheck.CalculateConstancyCheck(exposureData, previousQualityCheckResult);


    }
    if (rotatedVolume.HasPrecision<float>())
    {
      var constancyCheck = new DIN6868.ConstancyCheck();

      var exposureData = new ExposureData<float>(
              definition.VolumeSize,
              rotatedVolume.AsVolume<float>(),
              0,
              structureElementOffsetZ,
              rotatedVolume.MetaDataCache);

      return constancyCheck.CalculateConstancyCheck<float>(exposureData, previousQualityCheckResult);
    }
    throw new NotSupportedException("Unsupported combination of input parameters.");
  }

  /// <summary>
  /// Single-volume annual constancy. It works like the two-volume overload without the original
  /// volume and projection image, forwarding measuredDose and the previous step parameters.
  /// </summary>
  public DIN3DEvalResult CalculateDIN6868AnnualConstancyResult(QualityCheckDefinition definition, IVolumeWithMetaData rotatedVolume, DIN6868.Steps.AcceptanceStepsParam previousQualityCheckResult, double measuredDose)
  {
    if (definition == null || (definition != null && definition.VolumeSize == VolumeSize.Unused))
    {
      throw new ArgumentNullException("Parameter definition cannot be null and must have a volume size.");
    }
    if (rotatedVolume == null)
    {
      throw new ArgumentNullException("Parameter rotatedVolume cannot be null.");
    }
    if (previousQualityCheckResult == null)
    {
      throw new ArgumentNullException("Parameter previousQualityCheckResult cannot be null.");
    }

    var structureElementOffsetZ = rotatedVolume.GetMetaData<double>("QualityCheck3D_ZPosMM_StructureElement", 0d).value;

    if (rotatedVolume.HasPrecision<ushort>())
    {
      var constancyCheck = new YearlyConstancyCheck();

      var exposureData = new ExposureData<ushort>(
              definition.VolumeSize,
              rotatedVolume.AsVolume<ushort>(),
              measuredDose,
              structureElementOffsetZ,
              rotatedVolume.MetaDataCache);

      return constancyCheck.CalculateYearlyConstancyCheck(exposureData, previousQualityCheckResult);


    }
    if (rotatedVolume.HasPrecision<float>())
    {
      var constancyCheck = new YearlyConstancyCheck();

      var exposureData = new ExposureData<float>(
              definition.VolumeSize,
              rotatedVolume.AsVolume<float>(),
              measuredDose,
              structureElementOffsetZ,
              rotatedVolume.MetaDataCache);

      return constancyCheck.CalculateYearlyConstancyCheck<float>(exposureData, previousQualityCheckResult);
    }
    // Reached when the rotated volume is neither ushort nor float.
    throw new NotSupportedException("Unsupported combination of input parameters.");
  }
  #endregion
}
