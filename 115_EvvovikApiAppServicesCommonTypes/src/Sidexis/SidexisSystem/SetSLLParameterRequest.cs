namespace Evvovik.Api.AppServices.CommonTypes.Sidexis.SidexisSystem
{
    public class SetSLLParameterRequest
    {
        public SetSLLParameter[] Parameter { get; set; }
    }

    public class SetSLLParameter
    {
        public string ConfigXml { get; set; }
        public string TypeIdentifier { get; set; }
    }
}
