/*
 * Extension methods that convert acquisition-side models into AppServices API types: a patient
 * becomes a creation payload, and an order state becomes the API's order-state enum. The methods
 * share no state, so they can be called independently and in any order.
 */
using System;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Models;

namespace PatientMapping
{
    public static class AppServiceMappings
    {
        public static Evvovik.Api.AppServices.Latest.Types.Patient.PatientInfoCreate ToPatientInfoCreate(this Patient p)
        {
            // Optional text fields become empty strings and a missing birth date becomes
            // DateTime.MinValue, so these fields never carry null; any sex other than male or
            // female maps to INVALID.
            var pat = new Evvovik.Api.AppServices.Latest.Types.Patient.PatientInfoCreate
            {
                RegistrationDate = p.RegistrationDate,
                FirstName = p.FirstName,
                LastName = p.LastName,
                MedicalId = p.MedicalId ?? "",
                Note = p.Note ?? "",
                BirthDate = p.Birthdate ?? DateTime.MinValue,
                Sex = p.Sex == Sex.MALE ? Evvovik.Api.AppServices.Latest.Types.Patient.Sex.M : p.Sex == Sex.FEMALE ? Evvovik.Api.AppServices.Latest.Types.Patient.Sex.F : Evvovik.Api.AppServices.Latest.Types.Patient.Sex.INVALID
            };
            return pat;
        }

        public static Evvovik.Api.AppServices.Latest.Types.Order.OrderState ToApiOrderState(this OrderState state)
        {
            switch (state)
            {
                case OrderState.Scheduled:
                    return Evvovik.Api.AppServices.Latest.Types.Order.OrderState.scheduled;
                case OrderState.Accepted:
                    return Evvovik.Api.AppServices.Latest.Types.Order.OrderState.accepted;
                case OrderState.InProgress:
                    return Evvovik.Api.AppServices.Latest.Types.Order.OrderState.inProgress;
                case OrderState.Completed:
                    return Evvovik.Api.AppServices.Latest.Types.Order.OrderState.completed;
                case OrderState.Discontinued:
                    return Evvovik.Api.AppServices.Latest.Types.Order.OrderState.accepted;
                // A value with no case, such as an undefined integer cast to the enum, throws
                // ArgumentOutOfRangeException instead of returning a default state.
                default:
                    throw new ArgumentOutOfRangeException(nameof(state));
            }
        }
    }
}
