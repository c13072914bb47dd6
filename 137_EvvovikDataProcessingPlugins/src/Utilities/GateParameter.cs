using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    /// <summary>
    /// Parameters of Gate-component
    /// </summary>
    [Serializable, XmlRoot(ElementName = "Params")]
    public class GateParameter
    {
        /// <summary>
        /// Known Gate-Types
        /// </summary>
        public enum GateType
        {
            /// <summary>
            /// A volume.
            /// </summary>
            VOLUME_GATE,
            /// <summary>
            /// A projection. 
            /// </summary>
            PROJECTION_GATE,
            /// <summary>
            /// A voxel mask.
            /// </summary>
            VOXELMASK_GATE,
            /// <summary>
            /// A image of floats.
            /// </summary>
            FLOATIMAGE_GATE,
            /// <summary>
            /// Ajat calibration values.
            /// </summary>
            AJATCALIB_GATE,
            /// <summary>
            /// A precalculated OPG image, containing angle and projection data.
            /// </summary>
            OPGPRECALC_GATE,
            /// <summary>
            /// A OPG layer projection.
            /// </summary>
            OPGPRECALCLAYER_GATE,
            /// <summary>
            /// A OPG precalculated angle image.
            /// </summary>
            OPGPRECALCANGLE_GATE,
            /// <summary>
            /// A x-ray image.
            /// </summary>
            XRAY_GATE,
            /// <summary>
            /// A preparation step dark image.
            /// </summary>
            DARK_GATE,
            /// <summary>
            /// A dataobject, no matter which type.
            /// </summary>
            IDPDATAOBJECT_GATE,
            /// <summary>
            /// A PMatStorage objekt.
            /// </summary>
            PMATSTORAGE_GATE,
            /// <summary>
            /// A three-value OPG image.
            /// </summary>
            MASKIMAGE_GATE
        }

        /// <summary>
        /// Performs a permit.
        /// The access will be granted if the given Permit refers to an accepted data object.
        /// The MyType refers to a data object type. As such it is either an Interface or a Class.
        /// If no PropertyName is defined, only the accepted data types are checked for.
        /// If a PropertyName (e.g., FrameTypeSi) is defined, the property must either have one of the given
        /// values in case of a property, or at least an object or one the property must have these values,
        /// if the property is an object or extractable object.
        /// Example: For the Projection gate to allow a single xray, allowed access to the type IProjectionInfo,
        /// and the property FrameTypeSi have to be granted:
        /// MyType = "Evvovik.DataProcessing.Base.Interfaces.IProjectionInfo, Evvovik.DataProcessing.Base.Interfaces",
        /// PropertyName = "FrameTypeSi",
        /// PropertyValue = "FT_XRAY" -> Either Projectioninformations frame type
        /// PropertyValue = "1" -> or its value
        /// PropertyValue = "1;0" -> or any of the given options.
        /// </summary>
        [Serializable]
        public class Permit
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="Permit"/> class.
            /// </summary>
            public Permit()
            {
                // No initialization.
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Permit"/> class.
            /// </summary>
            /// <param name="type">Type of the access right.</param>
            /// <param name="property">Property of an object to check for a value.</param>
            /// <param name="value">Value to check.</param>
            public Permit(string type, string property, string[] value)
            {
                MyType = type;
                PropertyName = property;
                PropertyValue = value;
            }

            /// <summary>
            /// Gets or sets the type of the access right.
            /// </summary>
            /// <value>
            /// The type of the access right.
            /// </value>
            public string MyType { get; set; }

            /// <summary>
            /// Gets or sets the property of an object to check for a value. Mandatory!
            /// </summary>
            /// <value>
            /// The property of an object to check for a value.
            /// </value>
            public string PropertyName { get; set; }

            /// <summary>
            /// Gets or sets the value to check for, which must match the set PropertyName. Optional, as there is a default value.
            /// </summary>
            /// <value>
            /// The value to check.
            /// </value>
            public string[] PropertyValue { get; set; }

            /// <summary>
            /// Creates a DataObject-Type pair.
            /// </summary>
            /// <param name="property">PropertyName to match for.</param>
            /// <param name="value">Values to match for.</param>
            /// <returns>
            /// A DataObject-type pair.
            /// </returns>
            public static Permit CreateIProjectionPermit(string property, params string[] value)
            {
                return new Permit(
                    "Evvovik.DataProcessing.Base.Interfaces.IProjectionInfo, Evvovik.DataProcessing.Base.Interfaces",
                    property,
                    value);
            }

            /// <summary>
            /// Creates the i projection permit.
            /// </summary>
            /// <returns></returns>
            public static Permit CreateIProjectionPermit()
            {
                return new Permit
                {
                    MyType = "Evvovik.DataProcessing.Base.Interfaces.IProjectionInfo, Evvovik.DataProcessing.Base.Interfaces",
                };
            }
        }

        /// <summary>
        /// Backing field for Toggle, which keeps it at least 1 so the modulo in the gate never
        /// divides by zero.
        /// </summary>
        private int _toggle;

        /// <summary>
        /// Initializes a new instance of the <see cref="GateParameter"/> class.
        /// </summary>
        public GateParameter()
        {
            // A null AccessList makes the gate drop every object, until the config or a
            // constructor overload sets it.
            AccessList = null;
            // A Toggle of 1 lets every accepted object pass.
            _toggle = 1;
            Inverted = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GateParameter"/> class, if a specific case occurs,
        /// for example, "only projections should be passed".
        /// </summary>
        /// <param name="specialGate">The special gate type to use.</param>
        public GateParameter(GateType specialGate)
            : this()
        {
            // Each preset fills AccessList with fixed assembly-qualified type names. A value that
            // is not listed leaves AccessList null, so the gate blocks everything.
            switch (specialGate)
            {
                case GateType.VOLUME_GATE:
                {
                    AccessList = new[]
                    {
                        new Permit {
                            // The `1 suffix names the open generic interface, which the gate
                            // compares by generic type definition.
                            MyType = "Evvovik.DataProcessing.Base.Interfaces.IVolume`1, Evvovik.DataProcessing.Base.Interfaces",
                        },
                    };

                    break;
                }

                case GateType.PROJECTION_GATE:
                {
                    AccessList = new[] { Permit.CreateIProjectionPermit() };
                    break;
                }

                case GateType.VOXELMASK_GATE:
                {
                    AccessList = new[]
                    {
                        new Permit
                        {
                            MyType = "Evvovik.DataProcessing.Plugins.MetalArtifactReduction.Common.VoxelMaskData, Evvovik.DataProcessing.Plugins.MetalArtifactReduction.Common",
                        },
                    };

                    break;
                }

                case GateType.FLOATIMAGE_GATE:
                {
                    AccessList = new[]
                    {
                        new Permit
                        {
                            // A closed generic type takes the normal IsAssignableFrom path, so
                            // only IImage of Single matches, not other element types.
                            MyType = "Evvovik.DataProcessing.Base.Interfaces.IImage`1[[System.Single]], Evvovik.DataProcessing.Base.Interfaces",
                        },
                    };

                    break;
                }

                case GateType.AJATCALIB_GATE:
                {
                    AccessList = new[]
                    {
                        new Permit
                        {
                            MyType = "Evvovik.DataProcessing.Base.Definitions.AjatCalibration, Evvovik.DataProcessing.Base.Definitions",
                        },
                    };

                    break;
                }

                // Two permits, so either precalculated angle or layer images pass.
                case GateType.OPGPRECALC_GATE:
                {
                    AccessList = new[]
                    {
                         new Permit
                         {
                             MyType = "Evvovik.DataProcessing.Base.Interfaces.IOPGPreCalcAngleImage`1, Evvovik.DataProcessing.Base.Interfaces",
                         },
                         new Permit
                         {
                             MyType = "Evvovik.DataProcessing.Base.Interfaces.IOPGPreCalcLayerImage`1, Evvovik.DataProcessing.Base.Interfaces",
                         },
                    };

                    break;
                }

                case GateType.OPGPRECALCLAYER_GATE:
                {
                    AccessList = new[]
                    {
                         new Permit
                         {
                             MyType = "Evvovik.DataProcessing.Base.Interfaces.IOPGPreCalcLayerImage`1, Evvovik.DataProcessing.Base.Interfaces",
                         },
                    };

                    break;
                }

                case GateType.OPGPRECALCANGLE_GATE:
                {
                    AccessList = new[]
                     {
                         new Permit
                         {
                             MyType = "Evvovik.DataProcessing.Base.Interfaces.IOPGPreCalcAngleImage`1, Evvovik.DataProcessing.Base.Interfaces",
                         },
                    };

                    break;
                }

                case GateType.XRAY_GATE:
                {
                    AccessList = new[]
                    {
                        Permit.CreateIProjectionPermit("FrameTypeSi", "FT_XRAY")
                    };

                    break;
                }

                case GateType.DARK_GATE:
                {
                    AccessList = new[]
                    {
                        Permit.CreateIProjectionPermit("FrameTypeSi", "FT_DARK")
                    };

                    break;
                }

                case GateType.IDPDATAOBJECT_GATE:
                {
                    AccessList = new[]
                    {
                        new Permit
                        {
                            MyType = "Evvovik.DataProcessing.Base.Interfaces.IDPDataObject, Evvovik.DataProcessing.Base.Interfaces",
                        },
                    };
                    break;
                }

                case GateType.PMATSTORAGE_GATE:
                {
                    AccessList = new[]
                    {
                        new Permit
                        {
                            MyType = "Evvovik.DataProcessing.Tools.ProjectionMatrixStorage.ProjectionMatrixStorage, Evvovik.DataProcessing.Tools.ProjectionMatrixStorage",
                        },
                    };
                    break;
                }

                case GateType.MASKIMAGE_GATE:
                {
                    AccessList = new[]
                     {
                         new Permit("Evvovik.DataProcessing.Base.Interfaces.IOPGImage`1, Evvovik.DataProcessing.Base.Interfaces", "IsGapImage", new string[] { "true" }),
                    };
                    break;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GateParameter"/> class, if a custom case occurs.
        /// </summary>
        /// <param name="permit">The permit(s).</param>
        public GateParameter(params Permit[] permit)
            : this()
        {
            // Allocate memory for all list entries.
            AccessList = new Permit[permit.Length];

            // Add given permit to the list of permits.
            permit.CopyTo(AccessList, 0);
        }

        /// <summary>
        /// The currently granted access rights of this gate. Either only one of the allowed accessing object types is enough
        /// (assignable from the type), or a list of it's properties and values have to be granted access.
        /// </summary>
        /// <value>
        /// The list of currently granted access rights.
        /// </value>
        public Permit[] AccessList { get; set; }

        /// <summary>
        /// Gets a value indicating whether [accessed objects are not allowed on this gate].
        /// </summary>
        /// <value>
        /// <c>true</c> if [inverted]; otherwise, <c>false</c>.
        /// </value>
        public bool Inverted { get; set; }

        /// <summary>
        /// Only every nth accepted data object is allowd to pass.
        /// </summary>
        public int Toggle
        {
            get
            {
                return _toggle;
            }
            set
            {
                // Zero and negative values are raised to 1, which keeps the gate's modulo
                // well-defined.
                _toggle = Math.Max(value, 1);
            }
        }
    }
}
