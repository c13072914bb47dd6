/*
 * Async client contract for reading and updating server-side orders, patients, metadata, settings,
 * users and site information. Every member returns a Task for callers to await. Orders and
 * patients are addressed by Guid, metadata by an anchor Guid plus a namespace and a path, and
 * settings by a string key.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvovik.Api.AppServices.Latest.Types.Environment;
using Evvovik.Api.AppServices.Latest.Types.Indication;
using Evvovik.Api.AppServices.Latest.Types.Order;
using Evvovik.Api.AppServices.Latest.Types.Patient;
using Evvovik.Api.AppServices.Latest.Types.UsersAndRoles;

namespace Evvovik.Acquisition.SidexisDriver
{
    public interface ISidexisServerClient
    {
        Task<OrderInfo> GetOrderAsync ( Guid orderId );

        Task<OrderInfo> SetOrderStateAsync ( Guid orderId, OrderState state );

        Task<PatientInfo> GetPatientAsync ( Guid patientGuid );

        /// <summary>
        /// Paged patient search in which pageSize and pageIndex are required; each filter defaults
        /// to null, and the defaults are ascending order and strict matching.
        /// </summary>
        Task<PatientList> SearchPatientAsync ( int       pageSize,
                                               int       pageIndex,
                                               string    firstName       = null,
                                               string    lastName        = null,
                                               DateTime? dateOfBirth     = null,
                                               DateTime? dateOfLastMedia = null,
                                               string    cardId          = null,
                                               string    orderBy         = null,
                                               SearchOrder orderDirection = SearchOrder.asc,
                                               SearchMode searchMode     = SearchMode.strict );


        /// <summary>
        /// Looks up metadata by anchor Guid, namespace and path, and the caller picks the result
        /// type T.
        /// </summary>
        Task<T> GetMetadataAsync<T>(Guid anchorGuid, string metadataNamespace, string metadataPath);

        Task<T> GetSettingsAsync<T>(string key);

        Task<List<UserInfo>> GetUsersAsync();
        Task<UserInfo> GetDefaultDentistAsync();

        Task<HipaaInformation> GetHipaaInfoAsync();

        Task<SiteInformation> GetSiteInfoAsync();

        Task<SnippetsCollection> GetIndicationsAsync(string resourceCulture);
    }
}
