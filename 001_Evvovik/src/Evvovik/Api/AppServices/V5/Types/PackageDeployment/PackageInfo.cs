using System;


namespace Evvovik.Api.AppServices.V5.Types.PackageDeployment
{
   /// <summary>
   /// Information about the upgrade package
   /// </summary>
   public class PackageInfo
   {
      /// <summary>
      /// Package name about the installation tool 
      /// </summary>
      public string PackageName { get; set; }

      /// <summary>
      /// Product Description about the upgrade package
      /// </summary>
      public string ProductDescription { get; set; }

      /// <summary>
      /// Version of the upgrade package
      /// </summary>
      public int Version { get; set; }

   }
}
