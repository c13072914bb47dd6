using System;

namespace Evvovik.Api.AppServices.V3.Types.Media
{
    /// <summary>
    /// Data for a clinical finding; nothing here checks its values, and every member is publicly
    /// settable.
    /// </summary>
    public class FindingInfo
    {
        #region Properties

        #region Fields
        private string _title;
        private string _description;
        private string[] _anatomicRegions;
        private DateTime _creationTimeStamp;
        #endregion

        /// <summary>
        /// The title of the finding representing a short text that can be shown in filter selection dialogs.
        /// </summary>
        public string Title
        {
            get => _title;
            set => _title = value;
        }

        /// <summary>
        /// Description which explains the optischion and its purpose.
        /// </summary>
        public string Description
        {
            get => _description;
            set => _description = value;
        }

        /// <summary>
        ///  Anatomic regions related to this finding.
        ///  Within this list, each region may occure only once.
        /// </summary>
        public string[] AnatomicRegions
        {
            // The no-duplicates rule is not checked here, so a duplicated region or a null array
            // is stored as given.
            get => _anatomicRegions;
            set => _anatomicRegions = value;
        }

        /// <summary>
        /// Datetime of the creation of the transport-entity.
        /// Used e.g. for UI generation as last-modified dated.
        /// </summary>
        public DateTime CreationTimeStamp
        {
            // Stored as given, with no Kind normalisation; a value that was never set stays
            // DateTime.MinValue.
            get => _creationTimeStamp;
            set => _creationTimeStamp = value;
        }
        #endregion
    }
}
