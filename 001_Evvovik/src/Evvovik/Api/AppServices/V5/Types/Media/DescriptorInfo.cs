namespace Evvovik.Api.AppServices.V5.Types.Media
    {
    /// <summary>
    ///     Defines a acquisition- and media descriptor. It consists of a unique
    ///     logical name, classic shot name and a verbose (GUI displayable) name.
    /// </summary>
    public class DescriptorInfo
        {
        /// <summary>
        ///     Gets or sets the unique logical descriptor name, fully qualified with FOV.
        /// </summary>
        public string LogicalName { get; set; }

        /// <summary>
        ///     Gets or sets the classic take type.
        /// </summary>
        public string ClassicTakeType { get; set; }

        /// <summary>
        ///     Gets or sets the short descriptor name (without FOV) that is displayable to the user.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        ///     Gets or sets the verbose descriptor name that is displayable to the user.
        /// </summary>
        public string VerboseName { get; set; }
        }
    }
