namespace ByubCarlgBFWraW2jhT
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.9.4.0 (NJsonSchema v10.3.1.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class ApiClient3 : ClientCore.IDeviceServiceClient
    {
        private object baseUrl;
        private object httpClient;
        private System.Lazy<Newtonsoft.Json.JsonSerializerSettings> lazySerializerSettings;
        private bool isInitialized;
        internal static object SharedInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiClient3"/> class.
        /// </summary>
        /// <param name="httpClient">The http client used for communication.</param>
        public ApiClient3(System.Net.Http.HttpClient httpClient)
        {
            this.httpClient = httpClient;
            lazySerializerSettings = new System.Lazy<Newtonsoft.Json.JsonSerializerSettings>(new System.Func<Newtonsoft.Json.JsonSerializerSettings>(CreateSerializerSettings));
        }

        private Newtonsoft.Json.JsonSerializerSettings CreateSerializerSettings()
        {
            return new Newtonsoft.Json.JsonSerializerSettings();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public string GetLabel()
        {
            return ((string)(this.baseUrl));
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetLabel(string value)
        {
            this.baseUrl = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected Newtonsoft.Json.JsonSerializerSettings GetJsonSerializerSettings()
        {
            return this.lazySerializerSettings.Value;
        }

        public System.Threading.Tasks.Task LinkEntities(System.Guid hardwareSet, System.Guid hardwareComponent)
        {
            return LinkEntities(hardwareSet, hardwareComponent, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.ExecuteRequestStateMachine))]
        public System.Threading.Tasks.Task LinkEntities(System.Guid hardwareSet, System.Guid hardwareComponent, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.ExecuteRequestStateMachine stateMachine = new ApiClient3.ExecuteRequestStateMachine();
            stateMachine.State = -1;
            stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
            stateMachine.Client = this;
            stateMachine.hardwareSet = hardwareSet;
            stateMachine.hardwareComponent = hardwareComponent;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.Builder.Start<ApiClient3.ExecuteRequestStateMachine>(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        public System.Threading.Tasks.Task UnlinkEntities(System.Guid hardwareSet, System.Guid hardwareComponent)
        {
            return UnlinkEntities(hardwareSet, hardwareComponent, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.ComponentRequestStateMachine))]
        public System.Threading.Tasks.Task UnlinkEntities(System.Guid hardwareSet, System.Guid hardwareComponent, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.ComponentRequestStateMachine stateMachine = new ApiClient3.ComponentRequestStateMachine();
            stateMachine.State = -1;
            stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
            stateMachine.Owner = this;
            stateMachine.hardwareSet = hardwareSet;
            stateMachine.hardwareComponent = hardwareComponent;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.Builder.Start<ApiClient3.ComponentRequestStateMachine>(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        public System.Threading.Tasks.Task MoveEntity(System.Guid rootMedia, System.Guid qualityCheckGuid)
        {
            return MoveEntity(rootMedia, qualityCheckGuid, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.QualityCheckStateMachine))]
        public System.Threading.Tasks.Task MoveEntity(System.Guid rootMedia, System.Guid qualityCheckGuid, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.QualityCheckStateMachine stateMachine = new ApiClient3.QualityCheckStateMachine();
            stateMachine.State = -1;
            stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
            stateMachine.Owner = this;
            stateMachine.rootMedia = rootMedia;
            stateMachine.qualityCheckGuid = qualityCheckGuid;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.Builder.Start<ApiClient3.QualityCheckStateMachine>(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<App.Reports.Report>> ListDevices(System.Nullable<bool> includeDeleted, System.Nullable<bool> includeInactive)
        {
            return ListDevices(includeDeleted, includeInactive, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.CollectionQueryStateMachine))]
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<App.Reports.Report>> ListDevices(System.Nullable<bool> includeDeleted, System.Nullable<bool> includeInactive, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.CollectionQueryStateMachine stateMachine = new ApiClient3.CollectionQueryStateMachine();
            stateMachine.state = -1;
            stateMachine.builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<System.Collections.Generic.ICollection<App.Reports.Report>>.Create();
            stateMachine.owner = this;
            stateMachine.includeDeleted = includeDeleted;
            stateMachine.includeInactive = includeInactive;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.builder.Start<ApiClient3.CollectionQueryStateMachine>(ref stateMachine);
            return stateMachine.builder.Task;
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Bookings.Reservation>> QueryMeasurements(System.Nullable<System.Guid> qualityCheckQuery_deviceGuid, System.Nullable<System.Guid> qualityCheckQuery_hardwareSetGuid, System.Nullable<System.DateTimeOffset> qualityCheckQuery_startDate, System.Nullable<System.DateTimeOffset> qualityCheckQuery_endDate, System.Nullable<int> qualityCheckQuery_interval, System.Nullable<int> qualityCheckQuery_pageSize, System.Nullable<int> qualityCheckQuery_pageOffset, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.SortByField> qualityCheckQuery_sortDescription_sortByField, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.SortDirection> qualityCheckQuery_sortDescription_sortDirection, System.Nullable<System.Guid> qualityCheckQuery_standardGuid, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.QualityCheckType> qualityCheckQuery_qualityCheckType, System.Nullable<bool> qualityCheckQuery_includeDeleted)
        {
            return QueryMeasurements(qualityCheckQuery_deviceGuid, qualityCheckQuery_hardwareSetGuid, qualityCheckQuery_startDate, qualityCheckQuery_endDate, qualityCheckQuery_interval, qualityCheckQuery_pageSize, qualityCheckQuery_pageOffset, qualityCheckQuery_sortDescription_sortByField, qualityCheckQuery_sortDescription_sortDirection, qualityCheckQuery_standardGuid, qualityCheckQuery_qualityCheckType, qualityCheckQuery_includeDeleted, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.GetCollectionStateMachine))]
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Bookings.Reservation>> QueryMeasurements(System.Nullable<System.Guid> qualityCheckQuery_deviceGuid, System.Nullable<System.Guid> qualityCheckQuery_hardwareSetGuid, System.Nullable<System.DateTimeOffset> qualityCheckQuery_startDate, System.Nullable<System.DateTimeOffset> qualityCheckQuery_endDate, System.Nullable<int> qualityCheckQuery_interval, System.Nullable<int> qualityCheckQuery_pageSize, System.Nullable<int> qualityCheckQuery_pageOffset, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.SortByField> qualityCheckQuery_sortDescription_sortByField, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.SortDirection> qualityCheckQuery_sortDescription_sortDirection, System.Nullable<System.Guid> qualityCheckQuery_standardGuid, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.QualityCheckType> qualityCheckQuery_qualityCheckType, System.Nullable<bool> qualityCheckQuery_includeDeleted, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.GetCollectionStateMachine stateMachine = new ApiClient3.GetCollectionStateMachine();
            stateMachine.state = -1;
            stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<System.Collections.Generic.ICollection<Bookings.Reservation>>.Create();
            stateMachine.client = this;
            stateMachine.qualityCheckQuery_deviceGuid = qualityCheckQuery_deviceGuid;
            stateMachine.qualityCheckQuery_hardwareSetGuid = qualityCheckQuery_hardwareSetGuid;
            stateMachine.qualityCheckQuery_startDate = qualityCheckQuery_startDate;
            stateMachine.qualityCheckQuery_endDate = qualityCheckQuery_endDate;
            stateMachine.qualityCheckQuery_interval = qualityCheckQuery_interval;
            stateMachine.qualityCheckQuery_pageSize = qualityCheckQuery_pageSize;
            stateMachine.qualityCheckQuery_pageOffset = qualityCheckQuery_pageOffset;
            stateMachine.qualityCheckQuery_sortDescription_sortByField = qualityCheckQuery_sortDescription_sortByField;
            stateMachine.qualityCheckQuery_sortDescription_sortDirection = qualityCheckQuery_sortDescription_sortDirection;
            stateMachine.qualityCheckQuery_standardGuid = qualityCheckQuery_standardGuid;
            stateMachine.qualityCheckQuery_qualityCheckType = qualityCheckQuery_qualityCheckType;
            stateMachine.qualityCheckQuery_includeDeleted = qualityCheckQuery_includeDeleted;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.Builder.Start<ApiClient3.GetCollectionStateMachine>(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        public System.Threading.Tasks.Task<App.Reports.Report> GetDevice(System.Guid guid)
        {
            return GetDevice(guid, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.SendRequestStateMachine))]
        public System.Threading.Tasks.Task<App.Reports.Report> GetDevice(System.Guid guid, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.SendRequestStateMachine stateMachine = new ApiClient3.SendRequestStateMachine();
            stateMachine.State = -1;
            stateMachine.builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<App.Reports.Report>.Create();
            stateMachine.Owner = this;
            stateMachine.guid = guid;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.builder.Start<ApiClient3.SendRequestStateMachine>(ref stateMachine);
            return stateMachine.builder.Task;
        }

        public System.Threading.Tasks.Task<DeviceGroups.DeviceGroup> RegisterSensor(Messaging.MessageEnvelope acceptanceQualityCheck)
        {
            return RegisterSensor(acceptanceQualityCheck, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.AcceptQualityCheckStateMachine))]
        public System.Threading.Tasks.Task<DeviceGroups.DeviceGroup> RegisterSensor(Messaging.MessageEnvelope acceptanceQualityCheck, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.AcceptQualityCheckStateMachine stateMachine = new ApiClient3.AcceptQualityCheckStateMachine();
            stateMachine.state = -1;
            stateMachine.builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<DeviceGroups.DeviceGroup>.Create();
            stateMachine.client = this;
            stateMachine.acceptanceQualityCheck = acceptanceQualityCheck;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.builder.Start<ApiClient3.AcceptQualityCheckStateMachine>(ref stateMachine);
            return stateMachine.builder.Task;
        }

        public System.Threading.Tasks.Task<DeviceGroups.DeviceGroup> GetSensor(System.Guid guid)
        {
            return GetSensor(guid, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.SendRequestStateMachine2))]
        public System.Threading.Tasks.Task<DeviceGroups.DeviceGroup> GetSensor(System.Guid guid, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.SendRequestStateMachine2 stateMachine = new ApiClient3.SendRequestStateMachine2();
            stateMachine.State = -1;
            stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<DeviceGroups.DeviceGroup>.Create();
            stateMachine.Owner = this;
            stateMachine.guid = guid;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.Builder.Start<ApiClient3.SendRequestStateMachine2>(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        public System.Threading.Tasks.Task<GroupMembers.GroupMember> CreateProfile(RequestModels.InventoryItem constancyQualityCheck)
        {
            return CreateProfile(constancyQualityCheck, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.SendRequestStateMachine3))]
        public System.Threading.Tasks.Task<GroupMembers.GroupMember> CreateProfile(RequestModels.InventoryItem constancyQualityCheck, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.SendRequestStateMachine3 stateMachine = new ApiClient3.SendRequestStateMachine3();
            stateMachine.State = -1;
            stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<GroupMembers.GroupMember>.Create();
            stateMachine.Client = this;
            stateMachine.constancyQualityCheck = constancyQualityCheck;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.Builder.Start<ApiClient3.SendRequestStateMachine3>(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        public System.Threading.Tasks.Task<GroupMembers.GroupMember> GetProfile(System.Guid qualityCheckGuid)
        {
            return GetProfile(qualityCheckGuid, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.QualityCheckStateMachine2))]
        public System.Threading.Tasks.Task<GroupMembers.GroupMember> GetProfile(System.Guid qualityCheckGuid, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.QualityCheckStateMachine2 stateMachine = new ApiClient3.QualityCheckStateMachine2();
            stateMachine.state = -1;
            stateMachine.builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<GroupMembers.GroupMember>.Create();
            stateMachine.client = this;
            stateMachine.qualityCheckGuid = qualityCheckGuid;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.builder.Start<ApiClient3.QualityCheckStateMachine2>(ref stateMachine);
            return stateMachine.builder.Task;
        }

        public System.Threading.Tasks.Task DeleteSensor(System.Guid qualityCheck)
        {
            return DeleteSensor(qualityCheck, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.DeleteQualityCheckStateMachine))]
        public System.Threading.Tasks.Task DeleteSensor(System.Guid qualityCheck, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.DeleteQualityCheckStateMachine stateMachine = new ApiClient3.DeleteQualityCheckStateMachine();
            stateMachine.State = -1;
            stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
            stateMachine.Owner = this;
            stateMachine.qualityCheck = qualityCheck;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.Builder.Start<ApiClient3.DeleteQualityCheckStateMachine>(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        public System.Threading.Tasks.Task DeleteProfile(System.Guid qualityCheck)
        {
            return DeleteProfile(qualityCheck, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.CancelQualityCheckStateMachine))]
        public System.Threading.Tasks.Task DeleteProfile(System.Guid qualityCheck, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.CancelQualityCheckStateMachine stateMachine = new ApiClient3.CancelQualityCheckStateMachine();
            stateMachine.State = -1;
            stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
            stateMachine.Owner = this;
            stateMachine.qualityCheck = qualityCheck;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.Builder.Start<ApiClient3.CancelQualityCheckStateMachine>(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        public System.Threading.Tasks.Task SetSensorConfig(System.Guid qualityCheckGuid, Configuration.Options2 qualityCheckUpdateRequest)
        {
            return SetSensorConfig(qualityCheckGuid, qualityCheckUpdateRequest, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.UpdateQualityCheckStateMachine))]
        public System.Threading.Tasks.Task SetSensorConfig(System.Guid qualityCheckGuid, Configuration.Options2 qualityCheckUpdateRequest, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.UpdateQualityCheckStateMachine stateMachine = new ApiClient3.UpdateQualityCheckStateMachine();
            stateMachine.State = -1;
            stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
            stateMachine.Client = this;
            stateMachine.qualityCheckGuid = qualityCheckGuid;
            stateMachine.qualityCheckUpdateRequest = qualityCheckUpdateRequest;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.Builder.Start<ApiClient3.UpdateQualityCheckStateMachine>(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        public System.Threading.Tasks.Task<byte[]> ExportReport(System.Nullable<System.Guid> request_qualityCheckGuid, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.ReportDataType> request_reportDataType)
        {
            return ExportReport(request_qualityCheckGuid, request_reportDataType, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.DownloadReportStateMachine))]
        public System.Threading.Tasks.Task<byte[]> ExportReport(System.Nullable<System.Guid> request_qualityCheckGuid, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.ReportDataType> request_reportDataType, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.DownloadReportStateMachine stateMachine = new ApiClient3.DownloadReportStateMachine();
            stateMachine.State = -1;
            stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<byte[]>.Create();
            stateMachine.Client = this;
            stateMachine.request_qualityCheckGuid = request_qualityCheckGuid;
            stateMachine.request_reportDataType = request_reportDataType;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.Builder.Start<ApiClient3.DownloadReportStateMachine>(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        public System.Threading.Tasks.Task ImportReport(System.Nullable<System.Guid> request_qualityCheckGuid, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.ReportDataType> request_reportDataType, System.IO.Stream content)
        {
            return ImportReport(request_qualityCheckGuid, request_reportDataType, content, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.CompletionStateMachine))]
        public System.Threading.Tasks.Task ImportReport(System.Nullable<System.Guid> request_qualityCheckGuid, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.ReportDataType> request_reportDataType, System.IO.Stream content, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.CompletionStateMachine stateMachine = new ApiClient3.CompletionStateMachine();
            stateMachine.state = -1;
            stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
            stateMachine.owner = this;
            stateMachine.request_qualityCheckGuid = request_qualityCheckGuid;
            stateMachine.request_reportDataType = request_reportDataType;
            stateMachine.content = content;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.Builder.Start<ApiClient3.CompletionStateMachine>(ref stateMachine);
            return stateMachine.Builder.Task;
        }

        public System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> FindUser(string deviceUid)
        {
            return FindUser(deviceUid, System.Threading.CancellationToken.None);
        }

        [System.Runtime.CompilerServices.AsyncStateMachine(typeof(ApiClient3.GetDeviceStateMachine))]
        public System.Threading.Tasks.Task<DeviceModels.DeviceInfo2> FindUser(string deviceUid, System.Threading.CancellationToken cancellationToken)
        {
            ApiClient3.GetDeviceStateMachine stateMachine = new ApiClient3.GetDeviceStateMachine();
            stateMachine.state = -1;
            stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<DeviceModels.DeviceInfo2>.Create();
            stateMachine.Client = this;
            stateMachine.deviceUid = deviceUid;
            stateMachine.cancellationToken = cancellationToken;
            stateMachine.Builder.Start<ApiClient3.GetDeviceStateMachine>(ref stateMachine);
            return stateMachine.Builder.Task;
        }
    }
}
