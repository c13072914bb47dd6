/*
 * Names the image for a viewbox; the guid is nullable, so it may be left unset.
 */
using System;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class ViewboxInstanceUpdateInfo
    {
        public Guid? AssociatedImage { get; set; }
    }
}
