namespace DeviceApi
{
    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.9.4.0 (NJsonSchema v10.3.1.0 (Newtonsoft.Json v11.0.0.0))")]
    public partial class QualityCheckClient : ClientCore.IDeviceServiceClient
    {
        private object baseUrl;
        private System.Net.Http.HttpClient httpClient;
        private System.Lazy<Newtonsoft.Json.JsonSerializerSettings> serializerSettings;
        private bool hasCustomSettings;
    
        public QualityCheckClient(System.Net.Http.HttpClient  httpClient  )
        {
            this.httpClient = httpClient;

            serializerSettings = new System.Lazy<Newtonsoft.Json.JsonSerializerSettings>(CreateSerializerSettings);
        }
    
        private Newtonsoft.Json.JsonSerializerSettings CreateSerializerSettings()
        {
            return new Newtonsoft.Json.JsonSerializerSettings();
        }
    
        [System.Runtime.CompilerServices.SpecialName]
        public string GetLabel()
        {
            return (string)baseUrl;
        }
    
        [System.Runtime.CompilerServices.SpecialName]
        public void SetLabel(string  value  )
        {
            baseUrl = value;
        }
    
        [System.Runtime.CompilerServices.SpecialName]
        protected Newtonsoft.Json.JsonSerializerSettings SerializerSettings()
        {
            return serializerSettings.Value;
        }
    
        /// <param name="hardwareComponent">The guid of the hardware component.</param>
        public System.Threading.Tasks.Task LinkEntities(System.Guid  hardwareSet  , System.Guid  hardwareComponent  )
        {
            return LinkEntities( hardwareSet , hardwareComponent , System.Threading.CancellationToken.None );
        }
    
        /// <param name="hardwareComponent">The guid of the hardware component.</param>
        public System.Threading.Tasks.Task UnlinkEntities(System.Guid  hardwareSet  , System.Guid  hardwareComponent  )
        {
            return UnlinkEntities( hardwareSet , hardwareComponent , System.Threading.CancellationToken.None );
        }
    
        public System.Threading.Tasks.Task MoveEntity(System.Guid  rootMedia  , System.Guid  qualityCheckGuid  )
        {
            return MoveEntity( rootMedia , qualityCheckGuid , System.Threading.CancellationToken.None );
        }
    
        /// <param name="includeDeleted">Include soft deleted entities.</param>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<App.Reports.Report>> ListDevices(System.Nullable<bool>  includeDeleted  , System.Nullable<bool>  includeInactive  )
        {
            return ListDevices( includeDeleted , includeInactive , System.Threading.CancellationToken.None );
        }
    
        /// <summary>
        /// Gets and filter the quality checks based on the supplied query.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Bookings.Reservation>> QueryMeasurements(System.Nullable<System.Guid>  qualityCheckQuery_deviceGuid, System.Nullable<System.Guid>  qualityCheckQuery_hardwareSetGuid, System.Nullable<System.DateTimeOffset>  qualityCheckQuery_startDate, System.Nullable<System.DateTimeOffset>  qualityCheckQuery_endDate, System.Nullable<int>  qualityCheckQuery_interval, System.Nullable<int>  qualityCheckQuery_pageSize, System.Nullable<int>  qualityCheckQuery_pageOffset, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.SortByField>  qualityCheckQuery_sortDescription_sortByField, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.SortDirection>  qualityCheckQuery_sortDescription_sortDirection, System.Nullable<System.Guid>  qualityCheckQuery_standardGuid, System.Nullable<VelnoLin.Api.DeviceService.V4.Types.Query.QualityCheckType>  qualityCheckQuery_qualityCheckType, System.Nullable<bool>  qualityCheckQuery_includeDeleted  )
        {
            return QueryMeasurements( qualityCheckQuery_deviceGuid , qualityCheckQuery_hardwareSetGuid , qualityCheckQuery_startDate , qualityCheckQuery_endDate , qualityCheckQuery_interval , qualityCheckQuery_pageSize , qualityCheckQuery_pageOffset , qualityCheckQuery_sortDescription_sortByField , qualityCheckQuery_sortDescription_sortDirection , qualityCheckQuery_standardGuid , qualityCheckQuery_qualityCheckType , qualityCheckQuery_includeDeleted , System.Threading.CancellationToken.None );
        }
    
        /// <summary>
        /// Get a specific quality check.
        /// </summary>
        /// <param name="guid">The guid of the quality check.</param>
        public System.Threading.Tasks.Task<App.Reports.Report> GetDevice(System.Guid  guid  )
        {
            return GetDevice( guid , System.Threading.CancellationToken.None );
        }
    
        /// <param name="acceptanceQualityCheck">The new quality check DTO.</param>
        public System.Threading.Tasks.Task<DeviceGroups.DeviceGroup> RegisterSensor(Messaging.MessageEnvelope  acceptanceQualityCheck  )
        {
            return RegisterSensor( acceptanceQualityCheck , System.Threading.CancellationToken.None );
        }
    
        /// <param name="guid">The guid of the quality check.</param>
        public System.Threading.Tasks.Task<DeviceGroups.DeviceGroup> GetSensor(System.Guid  guid  )
        {
            return GetSensor( guid , System.Threading.CancellationToken.None );
        }
    
        /// <param name="constancyQualityCheck">The quality check DTO correctly initiated by the client.</param>
        public System.Threading.Tasks.Task<GroupMembers.GroupMember> CreateProfile(RequestModels.InventoryItem  constancyQualityCheck  )
        {
            return CreateProfile( constancyQualityCheck , System.Threading.CancellationToken.None );
        }
    
        /// <param name="qualityCheckGuid">The guid of the constancy quality check to be updated.</param>
        public System.Threading.Tasks.Task<GroupMembers.GroupMember> GetProfile(System.Guid  qualityCheckGuid  )
        {
            return GetProfile( qualityCheckGuid , System.Threading.CancellationToken.None );
        }
    
        /// <param name="qualityCheck">The guid of the quality check to be deleted.</param>
        public System.Threading.Tasks.Task DeleteSensor(System.Guid  qualityCheck  )
        {
            return DeleteSensor( qualityCheck , System.Threading.CancellationToken.None );
        }
    
        /// <param name="qualityCheck">The guid of the quality check to be deleted.</param>
        public System.Threading.Tasks.Task DeleteProfile(System.Guid  qualityCheck  )
        {
            return DeleteProfile( qualityCheck , System.Threading.CancellationToken.None );
        }
    
        /// <param name="qualityCheckUpdateRequest">The update containing the endTime to set and the root media guid.</param>
        public System.Threading.Tasks.Task SetSensorConfig(System.Guid  qualityCheckGuid  , Configuration.Options2  qualityCheckUpdateRequest  )
        {
            return SetSensorConfig( qualityCheckGuid , qualityCheckUpdateRequest , System.Threading.CancellationToken.None );
        }
    
        /// <param name="request_qualityCheckGuid">You must supply a qualityCheckGuid.</param>
        public System.Threading.Tasks.Task<byte[]> ExportReport(System.Nullable<System.Guid>  request_qualityCheckGuid  , System.Nullable<VelnoLin.Api.DeviceService.V4.Types.ReportDataType>  request_reportDataType  )
        {
            return ExportReport( request_qualityCheckGuid , request_reportDataType , System.Threading.CancellationToken.None );
        }
    
        /// <param name="request_qualityCheckGuid">You must supply a qualityCheckGuid.</param>
        public System.Threading.Tasks.Task ImportReport(System.Nullable<System.Guid>  request_qualityCheckGuid  , System.Nullable<VelnoLin.Api.DeviceService.V4.Types.ReportDataType>  request_reportDataType  , System.IO.Stream  content  )
        {
            return ImportReport( request_qualityCheckGuid , request_reportDataType , content , System.Threading.CancellationToken.None );
        }
    }
}
