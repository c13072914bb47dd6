namespace Evvovik.DeviceManager.Common.Controls.Resources {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Evvovik.DeviceManager.Common.Controls.Resources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Abort {
            get {
                return ResourceManager.GetString("Abort", resourceCulture);
            }
        }

        public static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }

        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }

        public static string BrightnessToolTip {
            get {
                return ResourceManager.GetString("BrightnessToolTip", resourceCulture);
            }
        }

        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }

        public static string ContrastToolTip {
            get {
                return ResourceManager.GetString("ContrastToolTip", resourceCulture);
            }
        }

        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }

        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }

        public static string DemagnifyToolTip {
            get {
                return ResourceManager.GetString("DemagnifyToolTip", resourceCulture);
            }
        }

        public static string HideDetails {
            get {
                return ResourceManager.GetString("HideDetails", resourceCulture);
            }
        }

        public static string InverseColorsToolTip {
            get {
                return ResourceManager.GetString("InverseColorsToolTip", resourceCulture);
            }
        }

        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }

        public static string MagnifyToolTip {
            get {
                return ResourceManager.GetString("MagnifyToolTip", resourceCulture);
            }
        }

        public static string MeasurementToolTip {
            get {
                return ResourceManager.GetString("MeasurementToolTip", resourceCulture);
            }
        }

        public static string MessageOverlay_DefaultButtonLabel {
            get {
                return ResourceManager.GetString("MessageOverlay_DefaultButtonLabel", resourceCulture);
            }
        }

        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }

        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }

        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }

        public static string PseudoColorsToolTip {
            get {
                return ResourceManager.GetString("PseudoColorsToolTip", resourceCulture);
            }
        }

        public static string ReportEditor_FitPage {
            get {
                return ResourceManager.GetString("ReportEditor_FitPage", resourceCulture);
            }
        }

        public static string ReportEditor_FitWidth {
            get {
                return ResourceManager.GetString("ReportEditor_FitWidth", resourceCulture);
            }
        }

        public static string Retry {
            get {
                return ResourceManager.GetString("Retry", resourceCulture);
            }
        }

        public static string Revert {
            get {
                return ResourceManager.GetString("Revert", resourceCulture);
            }
        }

        public static string RotateClockwiseToolTip {
            get {
                return ResourceManager.GetString("RotateClockwiseToolTip", resourceCulture);
            }
        }

        public static string RotateCounterClockwiseToolTip {
            get {
                return ResourceManager.GetString("RotateCounterClockwiseToolTip", resourceCulture);
            }
        }

        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }

        public static string ShowDetails {
            get {
                return ResourceManager.GetString("ShowDetails", resourceCulture);
            }
        }

        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }

        public static string ZoomIn {
            get {
                return ResourceManager.GetString("ZoomIn", resourceCulture);
            }
        }

        public static string ZoomOut {
            get {
                return ResourceManager.GetString("ZoomOut", resourceCulture);
            }
        }
    }
}
