/*
 * Carries update data for one viewbox, holding only an optional image identifier.
 */
using System;

namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class ViewboxInstanceUpdateInfo
    {
        public Guid? AssociatedImage { get; set; }
    }
}
