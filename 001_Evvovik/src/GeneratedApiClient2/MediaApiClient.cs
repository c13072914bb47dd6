#pragma warning disable 108 // new keyword hiding
#pragma warning disable 114 // new keyword hiding
namespace GeneratedApiClient2 {
	[System.CodeDom.Compiler.GeneratedCode("NSwag", "13.9.4.0 (NJsonSchema v10.3.1.0 (Newtonsoft.Json v11.0.0.0))")]
	public partial class MediaApiClient	{
		private object baseUrl;
		private object httpClient;
		private System.Lazy<Newtonsoft.Json.JsonSerializerSettings> lazySerializerSettings;
		private bool disposeHttpClient;

		public MediaApiClient(System.Net.Http.HttpClient httpClient)
		{
			this.httpClient = httpClient;
			lazySerializerSettings = new System.Lazy<Newtonsoft.Json.JsonSerializerSettings>(CreateSerializerSettings);
		}

		private Newtonsoft.Json.JsonSerializerSettings CreateSerializerSettings()
		{
			return new Newtonsoft.Json.JsonSerializerSettings();
		}

		public string BaseUrl() {
			return (string) baseUrl;
		}

		public void SetBaseUrl(string value)
		{
			baseUrl = value;
		}

		protected Newtonsoft.Json.JsonSerializerSettings GetSerializerSettings()
		{
			return lazySerializerSettings.Value;
		}

		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.RasterImageUploadInfo> UploadRasterImage(Evvovik.Api.AppServices.Latest.Types.Media.RasterImageAcquisitionInfo rasterImageAcquisitionInfo)
		{
			return UploadRasterImageAsync(rasterImageAcquisitionInfo, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(UploadInfoStateMachine))]
		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.RasterImageUploadInfo> UploadRasterImageAsync(Evvovik.Api.AppServices.Latest.Types.Media.RasterImageAcquisitionInfo rasterImageAcquisitionInfo, System.Threading.CancellationToken cancellationToken)
		{
			UploadInfoStateMachine stateMachine = default;
			stateMachine.builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<Evvovik.Api.AppServices.Latest.Types.Media.RasterImageUploadInfo>.Create();
			stateMachine.Client = this;
			stateMachine.rasterImageAcquisitionInfo = rasterImageAcquisitionInfo;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.State = -1;
			stateMachine.builder.Start<UploadInfoStateMachine>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.RasterImageAcquiredInfo> AcquireRasterImage(string token, System.IO.Stream content)
		{
			return AcquireRasterImageAsync(token, content, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(AcquireRasterImageAsyncState))]
		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.RasterImageAcquiredInfo> AcquireRasterImageAsync(string token, System.IO.Stream content, System.Threading.CancellationToken cancellationToken)
		{
			AcquireRasterImageAsyncState stateMachine = default;
			stateMachine.builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<Evvovik.Api.AppServices.Latest.Types.Media.RasterImageAcquiredInfo>.Create();
			stateMachine.client = this;
			stateMachine.token = token;
			stateMachine.content = content;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.state = -1;
			stateMachine.builder.Start<AcquireRasterImageAsyncState>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.RasterImageAcquiredInfo> UploadRasterImageContent(System.Guid scanGuid, string token, System.IO.Stream content)
		{
			return UploadRasterImageContentAsync(scanGuid, token, content, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(AcquireInfoStateMachine))]
		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.RasterImageAcquiredInfo> UploadRasterImageContentAsync(System.Guid scanGuid, string token, System.IO.Stream content, System.Threading.CancellationToken cancellationToken)
		{
			AcquireInfoStateMachine stateMachine = default;
			stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<Evvovik.Api.AppServices.Latest.Types.Media.RasterImageAcquiredInfo>.Create();
			stateMachine.Client = this;
			stateMachine.scanGuid = scanGuid;
			stateMachine.token = token;
			stateMachine.content = content;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.State = -1;
			stateMachine.Builder.Start<AcquireInfoStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.RasterImageUploadInfo> AttachRasterImage(System.Guid scanGuid, Evvovik.Api.AppServices.Latest.Types.Media.RasterImageAttachInfo rasterImageAttachInfo)
		{
			return AttachRasterImageAsync(scanGuid, rasterImageAttachInfo, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(UploadStateMachine))]
		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.RasterImageUploadInfo> AttachRasterImageAsync(System.Guid scanGuid, Evvovik.Api.AppServices.Latest.Types.Media.RasterImageAttachInfo rasterImageAttachInfo, System.Threading.CancellationToken cancellationToken)
		{
			UploadStateMachine stateMachine = default;
			stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<Evvovik.Api.AppServices.Latest.Types.Media.RasterImageUploadInfo>.Create();
			stateMachine.Owner = this;
			stateMachine.scanGuid = scanGuid;
			stateMachine.rasterImageAttachInfo = rasterImageAttachInfo;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.State = -1;
			stateMachine.Builder.Start<UploadStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.VolumeUploadInfo> UploadVolume(Evvovik.Api.AppServices.Latest.Types.Media.VolumeAcquisitionInfo volumeAcquisitionInfo)
		{
			return UploadVolumeAsync(volumeAcquisitionInfo, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(UploadStateMachine2))]
		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.VolumeUploadInfo> UploadVolumeAsync(Evvovik.Api.AppServices.Latest.Types.Media.VolumeAcquisitionInfo volumeAcquisitionInfo, System.Threading.CancellationToken cancellationToken)
		{
			UploadStateMachine2 stateMachine = default;
			stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<Evvovik.Api.AppServices.Latest.Types.Media.VolumeUploadInfo>.Create();
			stateMachine.Client = this;
			stateMachine.volumeAcquisitionInfo = volumeAcquisitionInfo;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.State = -1;
			stateMachine.Builder.Start<UploadStateMachine2>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.VolumeAcquiredInfo> AcquireVolume(string token, System.IO.Stream content)
		{
			return AcquireVolumeAsync(token, content, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(AcquireVolumeStateMachine))]
		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.VolumeAcquiredInfo> AcquireVolumeAsync(string token, System.IO.Stream content, System.Threading.CancellationToken cancellationToken)
		{
			AcquireVolumeStateMachine stateMachine = default;
			stateMachine.builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<Evvovik.Api.AppServices.Latest.Types.Media.VolumeAcquiredInfo>.Create();
			stateMachine.client = this;
			stateMachine.token = token;
			stateMachine.content = content;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.state = -1;
			stateMachine.builder.Start<AcquireVolumeStateMachine>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		public System.Threading.Tasks.Task RegisterDescriptor(Evvovik.Api.AppServices.Latest.Types.Descriptor.DescriptorRegistrationRequest request)
		{
			return RegisterDescriptorAsync(request, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(RegisterDescriptorAsyncState))]
		public System.Threading.Tasks.Task RegisterDescriptorAsync(Evvovik.Api.AppServices.Latest.Types.Descriptor.DescriptorRegistrationRequest request, System.Threading.CancellationToken cancellationToken)
		{
			RegisterDescriptorAsyncState stateMachine = default;
			stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
			stateMachine.Owner = this;
			stateMachine.request = request;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.State = -1;
			stateMachine.Builder.Start<RegisterDescriptorAsyncState>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		public System.Threading.Tasks.Task SubmitDescriptor(Evvovik.Api.AppServices.Latest.Types.Descriptor.DescriptorRegistrationRequest request)
		{
			return SubmitDescriptorAsync(request, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(RegisterDescriptorOverloadStateMachine))]
		public System.Threading.Tasks.Task SubmitDescriptorAsync(Evvovik.Api.AppServices.Latest.Types.Descriptor.DescriptorRegistrationRequest request, System.Threading.CancellationToken cancellationToken)
		{
			RegisterDescriptorOverloadStateMachine stateMachine = default;
			stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
			stateMachine.Owner = this;
			stateMachine.request = request;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.State = -1;
			stateMachine.Builder.Start<RegisterDescriptorOverloadStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		public System.Threading.Tasks.Task UpdateDescriptor(Evvovik.Api.AppServices.Latest.Types.Descriptor.DescriptorUpdateRequest request)
		{
			return UpdateDescriptorAsync(request, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(UpdateDescriptorStateMachine))]
		public System.Threading.Tasks.Task UpdateDescriptorAsync(Evvovik.Api.AppServices.Latest.Types.Descriptor.DescriptorUpdateRequest request, System.Threading.CancellationToken cancellationToken)
		{
			UpdateDescriptorStateMachine stateMachine = default;
			stateMachine.builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
			stateMachine.owner = this;
			stateMachine.request = request;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.state = -1;
			stateMachine.builder.Start<UpdateDescriptorStateMachine>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		public System.Threading.Tasks.Task UpdateRasterImage(System.Guid mediaGuid, Evvovik.Api.AppServices.Latest.Types.Media.RasterImageUpdateInfo updateInfo)
		{
			return UpdateRasterImageAsync(mediaGuid, updateInfo, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(UpdateRasterImageAsyncState))]
		public System.Threading.Tasks.Task UpdateRasterImageAsync(System.Guid mediaGuid, Evvovik.Api.AppServices.Latest.Types.Media.RasterImageUpdateInfo updateInfo, System.Threading.CancellationToken cancellationToken)
		{
			UpdateRasterImageAsyncState stateMachine = default;
			stateMachine.builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
			stateMachine.owner = this;
			stateMachine.mediaGuid = mediaGuid;
			stateMachine.updateInfo = updateInfo;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.state = -1;
			stateMachine.builder.Start<UpdateRasterImageAsyncState>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		public System.Threading.Tasks.Task UpdatePreviewImage(System.Guid mediaGuid, Evvovik.Api.AppServices.Latest.Types.Media.PreviewImageUpdateInfo previewImageUpdateInfo)
		{
			return UpdatePreviewImageAsync(mediaGuid, previewImageUpdateInfo, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(UpdatePreviewImageAsyncState))]
		public System.Threading.Tasks.Task UpdatePreviewImageAsync(System.Guid mediaGuid, Evvovik.Api.AppServices.Latest.Types.Media.PreviewImageUpdateInfo previewImageUpdateInfo, System.Threading.CancellationToken cancellationToken)
		{
			UpdatePreviewImageAsyncState stateMachine = default;
			stateMachine.builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
			stateMachine.owner = this;
			stateMachine.mediaGuid = mediaGuid;
			stateMachine.previewImageUpdateInfo = previewImageUpdateInfo;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.state = -1;
			stateMachine.builder.Start<UpdatePreviewImageAsyncState>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		public System.Threading.Tasks.Task DeleteMedia(System.Guid mediaGuid)
		{
			return DeleteMediaAsync(mediaGuid, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(DeleteMediaAsyncState))]
		public System.Threading.Tasks.Task DeleteMediaAsync(System.Guid mediaGuid, System.Threading.CancellationToken cancellationToken)
		{
			DeleteMediaAsyncState stateMachine = default;
			stateMachine.builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder.Create();
			stateMachine.owner = this;
			stateMachine.mediaGuid = mediaGuid;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.state = -1;
			stateMachine.builder.Start<DeleteMediaAsyncState>(ref stateMachine);
			return stateMachine.builder.Task;
		}

		public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Evvovik.Api.AppServices.Latest.Types.Media.FilterOption>> GetFilterOptions(string resourceCulture)
		{
			return GetFilterOptionsAsync(resourceCulture, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(FetchOptionsStateMachine))]
		public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Evvovik.Api.AppServices.Latest.Types.Media.FilterOption>> GetFilterOptionsAsync(string resourceCulture, System.Threading.CancellationToken cancellationToken)
		{
			FetchOptionsStateMachine stateMachine = default;
			stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<System.Collections.Generic.ICollection<Evvovik.Api.AppServices.Latest.Types.Media.FilterOption>>.Create();
			stateMachine.owner = this;
			stateMachine.resourceCulture = resourceCulture;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.state = -1;
			stateMachine.Builder.Start<FetchOptionsStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		public System.Threading.Tasks.Task<byte[]> DownloadPatientContainer(System.Guid patientId, System.Guid mediaGuid, long containerHash, string format)
		{
			return DownloadPatientContainerAsync(patientId, mediaGuid, containerHash, format, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(DownloadPatientContainerAsyncState))]
		public System.Threading.Tasks.Task<byte[]> DownloadPatientContainerAsync(System.Guid patientId, System.Guid mediaGuid, long containerHash, string format, System.Threading.CancellationToken cancellationToken)
		{
			DownloadPatientContainerAsyncState stateMachine = default;
			stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<byte[]>.Create();
			stateMachine.Client = this;
			stateMachine.patientId = patientId;
			stateMachine.mediaGuid = mediaGuid;
			stateMachine.containerHash = containerHash;
			stateMachine.format = format;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.State = -1;
			stateMachine.Builder.Start<DownloadPatientContainerAsyncState>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		public System.Threading.Tasks.Task<byte[]> DownloadMediaContainer(System.Guid mediaGuid, long containerHash, string format)
		{
			return DownloadMediaContainerAsync(mediaGuid, containerHash, format, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(CacheStateMachine))]
		public System.Threading.Tasks.Task<byte[]> DownloadMediaContainerAsync(System.Guid mediaGuid, long containerHash, string format, System.Threading.CancellationToken cancellationToken)
		{
			CacheStateMachine stateMachine = default;
			stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<byte[]>.Create();
			stateMachine.Owner = this;
			stateMachine.mediaGuid = mediaGuid;
			stateMachine.containerHash = containerHash;
			stateMachine.format = format;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.State = -1;
			stateMachine.Builder.Start<CacheStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		public System.Threading.Tasks.Task<byte[]> DownloadScanImage(System.Guid mediaScanGuid, string format)
		{
			return DownloadScanImageAsync(mediaScanGuid, format, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(DownloadBytesStateMachine))]
		public System.Threading.Tasks.Task<byte[]> DownloadScanImageAsync(System.Guid mediaScanGuid, string format, System.Threading.CancellationToken cancellationToken)
		{
			DownloadBytesStateMachine stateMachine = default;
			stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<byte[]>.Create();
			stateMachine.client = this;
			stateMachine.mediaScanGuid = mediaScanGuid;
			stateMachine.format = format;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.state = -1;
			stateMachine.Builder.Start<DownloadBytesStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.DisplayInfo> GetDisplayInfo(System.Guid mediaId)
		{
			return GetDisplayInfoAsync(mediaId, default);
		}

		[System.Runtime.CompilerServices.AsyncStateMachine(typeof(DisplayInfoStateMachine))]
		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.DisplayInfo> GetDisplayInfoAsync(System.Guid mediaId, System.Threading.CancellationToken cancellationToken)
		{
			DisplayInfoStateMachine stateMachine = default;
			stateMachine.Builder = System.Runtime.CompilerServices.AsyncTaskMethodBuilder<Evvovik.Api.AppServices.Latest.Types.Media.DisplayInfo>.Create();
			stateMachine.Client = this;
			stateMachine.mediaId = mediaId;
			stateMachine.cancellationToken = cancellationToken;
			stateMachine.State = -1;
			stateMachine.Builder.Start<DisplayInfoStateMachine>(ref stateMachine);
			return stateMachine.Builder.Task;
		}

		public System.Threading.Tasks.Task<Evvovik.Api.AppServices.Latest.Types.Media.AccumulatedAcquisitionInfo> GetAccumulatedAcquisitionInfo(System.Guid mediaGuid)
		{
			return GetAccumulatedAcquisitionInfoAsync(mediaGuid, default);
		}
	}
}

#pragma warning restore  108
#pragma warning restore  114
