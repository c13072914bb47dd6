/*
 * Carries only an optional associated image GUID for updating a viewbox instance.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class ViewboxInstanceUpdateInfo
    {
        public Guid? AssociatedImage { get; set; }
    }
}
