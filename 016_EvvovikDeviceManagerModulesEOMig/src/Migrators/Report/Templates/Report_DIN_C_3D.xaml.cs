/*
 * Code-behind for a UserControl report layout; its constructor loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates
{
    public partial class Report_DIN_C_3D : UserControl
    {
        public Report_DIN_C_3D()
        {
            InitializeComponent();
        }
    }
}
