namespace Evvovik.Api.AppServices.CommonTypes.Sidexis.SidexisSystem
{
    public class SLLInfosRequest
    {
        public bool IncludePublicParameter { get; set; }
    }
}
