using System;
using Evvovik.Api.AppServices.V5.Types.Media;
using Evvovik.Api.AppServices.V5.Types.UsersAndRoles;

namespace Evvovik.Api.AppServices.V5.Types.Order
{
   /// <summary>
   /// Information about the patient of an order
   /// </summary>
   public class OrderPatientInfo
   {
      /// <summary>
      /// id of the patient
      /// </summary>
      public Guid Id { get; set; }

      /// <summary>
      /// Card id of the patient. 
      /// This is a globally unique identifier of the patient for a specific customer
      /// and not the internal identifier of the station.
      /// If omitted, the tooling will create a new patient with a random id.
      /// </summary>
      public string CardId { get; set; }

      /// <summary>
      /// Is the patient readonly?
      /// M1Tools will set this to true, in case of imported orders of a patient.
      /// </summary>
      public bool IsReadOnly { get; set; }

      /// <summary>
      /// The first name of the patient
      /// </summary>
      public string FirstName { get; set; }

      /// <summary>
      /// The last name of the patient
      /// </summary>
      public string LastName { get; set; }

      /// <summary>
      /// The sex of the patient
      /// </summary>
      public Evvovik.Api.AppServices.Latest.Types.Patient.Sex Sex { get; set; }

      /// <summary>
      /// If the birthdate is not set by the ordering system, the tooling sets it to the current system date of the decration station.
      /// </summary>
      public DateTime? BirthDate { get; set; }

      /// <summary>
      /// The date of the patients first on premise entry into the customers IT
      /// </summary>
      public DateTime EntryDate { get; set; }

      /// <summary>
      /// The general insurance number of the patient (customer specific)
      /// </summary>
      public string InsuranceNumber { get; set; }

      /// <summary>
      /// The most recent MediaItem date of the patients media list.
      /// This needs to be set by the ordering system.
      /// Use this as an additional check that you are referring to the right patient.
      /// </summary>
      public DateTime? LastMediaDate { get; set; }

      /// <summary>
      /// The country of birth
      /// </summary>
      public string Birthplace { get; set; }

      /// <summary>
      /// The doctor usually attending to this patient
      /// </summary>
      public UserInfo AttendingDoctor { get; set; }

      /// <summary>
      /// The media list url of the patient.
      /// This url will be set by the ordering system and will help to locate the patient without the need to query for
      /// a patient information.
      /// </summary>
      public string MediaListUrl { get; set; }

      /// <summary>
      /// if the patient is pregnant
      /// </summary>
      public bool IsPatientPregnant { get; set; }

      /// <summary>
      /// If the patient is pregnant, the week of pregnancy should be set by the ordering system.
      /// </summary>
      public int WeekOfPregnancy { get; set; }

   }
}
