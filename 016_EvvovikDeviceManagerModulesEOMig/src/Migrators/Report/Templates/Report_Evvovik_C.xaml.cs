/*
 * Code-behind for a UserControl report layout; its constructor loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates
{
    public partial class Report_Evvovik_C : UserControl
    {
        public Report_Evvovik_C()
        {
            InitializeComponent();
        }
    }
}
