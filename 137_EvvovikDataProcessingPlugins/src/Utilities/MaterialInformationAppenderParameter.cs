/*
 * Builds the XML-serializable parameter object that carries one MaterialInformation, picked from
 * hard-coded tables by a volume identifier and a resolution identifier. The two-argument
 * constructor does all the selection with a nested switch. The outer switch on volArea chooses a
 * table group, and the inner switch on resolution chooses one of three entries. Each entry creates
 * a MaterialInformation from an integer argument and, in every group but 560x183, appends four
 * MaterialParameter rows for Aluminium, PTFE, H2O and Air. The three-argument constructor forwards
 * resolution and volArea and does not use sensor, and the parameterless constructor yields an
 * empty MaterialInformation.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    /// <summary>
    /// The Params root name lets XmlSerializer read and write this type as a configuration block of
    /// that element name.
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class MaterialInformationAppenderParameter
    {
        #region properties
       
        /// <summary>
        /// Holds the selected table and is the only public read-write property here, so it is what
        /// XML serialization carries; each constructor branch replaces it whole rather than adding
        /// to it.
        /// </summary>
        public MaterialInformation Material { get; set; }

        #endregion

        #region constructors

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, and this one gives default-built
        /// instances a non-null Material with no parameter rows.
        /// </summary>
        public MaterialInformationAppenderParameter()
        {
            Material = new MaterialInformation();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialInformationAppenderParameter"/> class.
        /// </summary>
        /// <param name="resolution">The resolution.</param>
        /// <param name="volArea">The vol area.</param>
        /// <param name="sensor">The sensor.</param>
        public MaterialInformationAppenderParameter(P2K_EO_FCTID_TYPE resolution, P2K_EO_FCTID_TYPE volArea, P2K_SENSOR_TYPE sensor) : this (resolution, volArea)
        {
        } 

        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialInformationAppenderParameter"/> class.
        /// </summary>
        /// <param name="resolution">The resolution.</param>
        /// <param name="volArea">The vol area.</param>
        public MaterialInformationAppenderParameter(P2K_EO_FCTID_TYPE resolution, P2K_EO_FCTID_TYPE volArea)
        {

            // Material is assigned only inside the inner switches, so a resolution value other
            // than HIGH, HIGHMEDIUM or MEDIUM matches no inner case and leaves Material null,
            // unlike the parameterless constructor.
            switch (volArea)
            {

                // In every table the AttenuationAt50KeV values are the same per material, and
                // MeanGrayValue rises with attenuation, e.g. HIGH here: Air 0.00026 gives 686, H2O
                // 0.2269 gives 972, PTFE 0.45624 gives 1201, Aluminium 0.9935 gives 1576.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_VOLUME_160x130:
                    switch (resolution)
                    {
                        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTION_HIGH:
                            // The integer passed to MaterialInformation is set per case (-150
                            // here) and is not computed from the rows; the rows are appended from
                            // highest to lowest attenuation.
                            Material = new MaterialInformation(-150);
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Aluminium", AttenuationAt50KeV = 0.9935f, MeanGrayValue = 1576, Sigma = 156.03f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "PTFE", AttenuationAt50KeV = 0.45624f, MeanGrayValue = 1201, Sigma = 115.0f }); 
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "H2O", AttenuationAt50KeV = 0.2269f, MeanGrayValue = 972, Sigma = 86.0f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Air", AttenuationAt50KeV = 0.00026f, MeanGrayValue = 686, Sigma = 91.0f }); 
                            break;
                        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTION_HIGHMEDIUM:
                            // HIGHMEDIUM has the widest Sigma values in this group, e.g. Aluminium
                            // 204.25 against 156.03 at HIGH and 132.6 at MEDIUM, while mean gray
                            // values move only slightly.
                            Material = new MaterialInformation(-100);
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Aluminium", AttenuationAt50KeV = 0.9935f, MeanGrayValue = 1638, Sigma = 204.25f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "PTFE", AttenuationAt50KeV = 0.45624f, MeanGrayValue = 1236, Sigma = 151.3f  });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "H2O", AttenuationAt50KeV = 0.2269f, MeanGrayValue = 995, Sigma = 110f  });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Air", AttenuationAt50KeV = 0.00026f, MeanGrayValue = 703, Sigma = 117f  });
                            break;
                        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTION_MEDIUM:
                            
                            // MEDIUM shares the argument -100 with HIGHMEDIUM but has its own
                            // rows.
                            Material = new MaterialInformation(-100);
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Aluminium", AttenuationAt50KeV = 0.9935f, MeanGrayValue = 1616, Sigma = 132.6f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "PTFE", AttenuationAt50KeV = 0.45624f, MeanGrayValue = 1225, Sigma = 83.0f }); 
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "H2O", AttenuationAt50KeV = 0.2269f, MeanGrayValue = 989, Sigma = 57.5f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Air", AttenuationAt50KeV = 0.00026f, MeanGrayValue = 696, Sigma = 61.5f }); 
                           
                            break;
                    }
                    break;

                // Every row in this group equals the matching 160x130 row for the same resolution;
                // only the MaterialInformation argument differs: -120 vs -150 at HIGH, -50 vs -100
                // at HIGHMEDIUM, 0 vs -100 at MEDIUM. The rows are written out twice, so editing
                // one group leaves the other unchanged.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_VOLUME_130x160:
                    switch (resolution)
                    {
                        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTION_HIGH:
                            Material = new MaterialInformation(-120);
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Aluminium", AttenuationAt50KeV = 0.9935f, MeanGrayValue = 1576, Sigma = 156.03f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "PTFE", AttenuationAt50KeV = 0.45624f, MeanGrayValue = 1201, Sigma = 115.0f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "H2O", AttenuationAt50KeV = 0.2269f, MeanGrayValue = 972, Sigma = 86.0f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Air", AttenuationAt50KeV = 0.00026f, MeanGrayValue = 686, Sigma = 91.0f });

                            break;
                        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTION_HIGHMEDIUM:
                            Material = new MaterialInformation(-50);
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Aluminium", AttenuationAt50KeV = 0.9935f, MeanGrayValue = 1638, Sigma = 204.25f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "PTFE", AttenuationAt50KeV = 0.45624f, MeanGrayValue = 1236, Sigma = 151.3f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "H2O", AttenuationAt50KeV = 0.2269f, MeanGrayValue = 995, Sigma = 110f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Air", AttenuationAt50KeV = 0.00026f, MeanGrayValue = 703, Sigma = 117f });

                            break;
                        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTION_MEDIUM:
                            Material = new MaterialInformation(0);
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Aluminium", AttenuationAt50KeV = 0.9935f, MeanGrayValue = 1616, Sigma = 132.6f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "PTFE", AttenuationAt50KeV = 0.45624f, MeanGrayValue = 1225, Sigma = 83.0f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "H2O", AttenuationAt50KeV = 0.2269f, MeanGrayValue = 989, Sigma = 57.5f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Air", AttenuationAt50KeV = 0.00026f, MeanGrayValue = 696, Sigma = 61.5f });

                            break;
                    }
                    break;
                // Although written before the 560x183 case, default runs only for volume values
                // that match no case label, because C# matches labels regardless of their
                // position. Its rows have their own values, e.g. HIGH Air 715 instead of 686 and
                // PTFE Sigma 95.0 instead of 115.0.
                default:
                    switch (resolution)
                    {
                        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTION_HIGH:
                            // -200 is the lowest argument among the groups that append rows.
                            Material = new MaterialInformation(-200);
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Aluminium", AttenuationAt50KeV = 0.9935f, MeanGrayValue = 1576, Sigma = 151.0f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "PTFE", AttenuationAt50KeV = 0.45624f, MeanGrayValue = 1185, Sigma = 95.0f }); 
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "H2O", AttenuationAt50KeV = 0.2269f, MeanGrayValue = 966, Sigma = 70.0f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Air", AttenuationAt50KeV = 0.00026f, MeanGrayValue = 715, Sigma = 74.5f });
                            break;
                        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTION_HIGHMEDIUM:
                            // HIGHMEDIUM and MEDIUM both pass -150 in this group, the same value
                            // that 160x130 uses for HIGH.
                            Material = new MaterialInformation(-150);
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Aluminium", AttenuationAt50KeV = 0.9935f, MeanGrayValue = 1638, Sigma = 194.0f});
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "PTFE", AttenuationAt50KeV = 0.45624f, MeanGrayValue = 1219, Sigma = 133.0f});
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "H2O", AttenuationAt50KeV = 0.2269f, MeanGrayValue = 990, Sigma = 100.7f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Air", AttenuationAt50KeV = 0.00026f, MeanGrayValue = 732, Sigma = 102.2f});
                            break;
                        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTION_MEDIUM:
                            Material = new MaterialInformation(-150);
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Aluminium", AttenuationAt50KeV = 0.9935f, MeanGrayValue = 1619, Sigma = 147.8f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "PTFE", AttenuationAt50KeV = 0.45624f, MeanGrayValue = 1210, Sigma = 76.9f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "H2O", AttenuationAt50KeV = 0.2269f, MeanGrayValue = 984, Sigma = 56.3f });
                            Material.MaterialParameters.Add(new MaterialParameter { DeveloperReadableName = "Air", AttenuationAt50KeV = 0.00026f, MeanGrayValue = 724, Sigma = 67.4f});
                            break;
                    }
                    break;
                // For this volume every resolution creates MaterialInformation(-300) and appends
                // no MaterialParameter rows, so the three cases differ from each other in nothing.
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_VOLUME_560x183:
                    switch (resolution)
                    {
                        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTION_HIGH:
                            Material = new MaterialInformation(-300);
                            break;
                        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTION_HIGHMEDIUM:
                            Material = new MaterialInformation(-300);
                            break;
                        case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RESOLUTION_MEDIUM:
                            Material = new MaterialInformation(-300);
                            break;
                    }
                    break;

            }
        }

        #endregion
    }
}
