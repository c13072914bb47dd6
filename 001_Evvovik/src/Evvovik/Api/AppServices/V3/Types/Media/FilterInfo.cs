namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Names an applied filter and its settings; both strings start null and are never checked.
    /// </summary>
    public class FilterInfo
    {
        #region Fields

        private string _filterKey;
        private string _filterParameter;

        #endregion

        #region Properties

        /// <summary>
        /// Key of the applied filter. Contains ImagingManager-IP.FilterKey from Datasource.Parameter. Use the key to request the FilterOption for ImageProcessing. Requests with a FilterKey equals to one of the other infos are not supported.
        /// </summary>
        public string FilterKey
        {
            get => _filterKey;
            set => _filterKey = value;
        }

        /// <summary>
        /// Parameter of applied filter as base64 encoded json string.
        /// </summary>
        public string FilterParameter
        {
            // Stored exactly as given, so the encoding is never verified here.
            get => _filterParameter;
            set => _filterParameter = value;
        }

        #endregion
    }
}
