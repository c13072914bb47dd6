namespace Evvovik.Api.AppServices.CommonTypes
{
    public class CommonApiErrorResult
    {
        public string Message { get; set; }
    }
}
