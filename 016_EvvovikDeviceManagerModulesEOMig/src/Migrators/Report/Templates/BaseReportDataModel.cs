/*
 * Holds the fields shared by every report data model: device names, serial numbers of the unit's
 * parts, execution date, operator, monitor check, comment, tester and dental depot. Each property
 * reads its private backing field and writes through the inherited SetProperty, passing the field
 * by reference, so every change takes the same notification path.
 */
using System;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates
{
    /// <summary>
    /// Base of the four report data models DIN_2D_A, DIN_2D, DIN_3D_A and DIN_3D_CT, which add
    /// their own checklist fields on top of these.
    /// </summary>
    public class BaseReportDataModel : BindableBase
    {
        /// <summary>
        /// Backing fields, written only through SetProperty in the property setters below.
        /// </summary>
        private string _sNoCompleteUnit;
        private string _sNoGenerator;
        private string _sNoPhantom;
        private string _sNoSensor;
        private string _sNoTube;
        private string _deviceTypeName;
        private string _deviceName;
        private DateTime? _executionDate;
        private string _operator;
        private bool? _monitorChecked;
        private string _comment;
        private string _testerName;
        private string _dentalDepot;

        public string Operator
        {
            get => _operator;
            set => SetProperty(ref _operator, value);
        }

        /// <summary>
        /// Nullable, so a report without a recorded execution date keeps null instead of a default
        /// DateTime.
        /// </summary>
        public DateTime? ExecutionDate
        {
            get => _executionDate;
            set => SetProperty(ref _executionDate, value);
        }

        public string DeviceName
        {
            get => _deviceName;
            set => SetProperty(ref _deviceName, value);
        }

        public string DeviceTypeName
        {
            get => _deviceTypeName;
            set => SetProperty(ref _deviceTypeName, value);
        }

        /// <summary>
        /// Serial numbers are free text and no format is checked here. Subclasses add separate Pan
        /// and Ceph variants of the sensor and phantom numbers next to SNoSensor and SNoPhantom.
        /// </summary>
        public string SNoCompleteUnit
        {
            get => _sNoCompleteUnit;
            set => SetProperty(ref _sNoCompleteUnit, value);
        }

        public string SNoGenerator
        {
            get => _sNoGenerator;
            set => SetProperty(ref _sNoGenerator, value);
        }

        public string SNoSensor
        {
            get => _sNoSensor;
            set => SetProperty(ref _sNoSensor, value);
        }

        public string SNoTube
        {
            get => _sNoTube;
            set => SetProperty(ref _sNoTube, value);
        }

        public string SNoPhantom
        {
            get => _sNoPhantom;
            set => SetProperty(ref _sNoPhantom, value);
        }

        /// <summary>
        /// Three states: true, false, or null when the monitor check was not recorded.
        /// </summary>
        public bool? MonitorChecked
        {
            get => _monitorChecked;
            set => SetProperty(ref _monitorChecked, value);
        }

        public string Comment
        {
            get => _comment;
            set => SetProperty(ref _comment, value);
        }

        public string TesterName
        {
            get => _testerName;
            set => SetProperty(ref _testerName, value);
        }

        public string DentalDepot
        {
            get => _dentalDepot;
            set => SetProperty(ref _dentalDepot, value);
        }
    }
}
