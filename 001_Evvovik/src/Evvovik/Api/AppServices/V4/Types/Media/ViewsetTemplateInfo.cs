/*
 * Template for a viewset: a descriptor, an overall size and the viewbox templates it lays out.
 */
namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class ViewsetTemplateInfo
    {
        #region Public Properties

        public DescriptorInfo DescriptorInfo { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public ViewboxTemplateInfo[] Viewboxes { get; set; }

        #endregion Public Properties
    }
}
