/*
 * Data holder with one settable integer version and no behavior.
 */
using System;
using Evvovik.Api.AppServices.V5.Types.Media;

namespace Evvovik.Api.AppServices.V5.Types.PackageDeployment
{
    public class ManifestDto
   {
      /// <summary>
      /// Defaults to zero until assigned.
      /// </summary>
      public int Version { get; set; }
   }
}
