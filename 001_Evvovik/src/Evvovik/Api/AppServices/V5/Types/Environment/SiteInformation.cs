/*
 * Holds a site's name, postal address, contact details, logo file name, two flags and a format
 * string, each set independently, since no member here checks, derives or links any other.
 */
namespace Evvovik.Api.AppServices.V5.Types.Environment
{
   using System.Collections.Generic;

   public class SiteInformation
   {
      public string Name { get; set; }
      public string AdditionalInfo { get; set; }
      public string Street { get; set; }
      public string Zip { get; set; }
      public string City { get; set; }
      public string Country { get; set; }
      public string Phone { get; set; }
      public string Fax { get; set; }
      public string WebAddress { get; set; }
      public string EMail { get; set; }
      public string LogoFilename { get; set; }
      /// <summary>
      /// Both flags default to false until a caller sets them.
      /// </summary>
      public bool IsAda { get; set; }
      public bool IsFdi { get; set; }
      public string Format { get; set; }
      // formatted site information for printing purposes.
      // No utilisation of single values above needed.
      public IEnumerable<string> FormattedSiteInfo { get; set; }
   }
}
