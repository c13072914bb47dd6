/*
 * Converts OWS application-service types into the acquisition server's own types through extension
 * methods: order patient info, user info, order state and jaw size. The patient and user
 * conversions copy fields into new objects one by one. The enum conversions map case by case, and
 * they treat unknown input differently: an unlisted order state throws, while an unlisted jaw size
 * yields null.
 */
using System;
using System.Linq;

using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Media;

using Patient            = Evvovik.Acquisition.Common.Defines.Patient;
using UserInfo           = Evvovik.Acquisition.Common.Defines.UserInfo;
using RoleInfo           = Evvovik.Acquisition.Common.Defines.RoleInfo;
using OrderState         = Evvovik.Acquisition.Common.Defines.OrderState;
using Sex                = Evvovik.Acquisition.Common.Defines.Sex;

using OwsOrder           = Evvovik.Api.AppServices.Latest.Types.Order;
using OwsPatient         = Evvovik.Api.AppServices.Latest.Types.Patient;
using OwsUsers           = Evvovik.Api.AppServices.Latest.Types.UsersAndRoles;
using OwsMedia           = Evvovik.Api.AppServices.Latest.Types.Media;
using OwsBody            = Evvovik.Api.AppServices.Latest.Types.Body;

using OwsOrderPatientInfo = Evvovik.Api.AppServices.Latest.Types.Order.OrderPatientInfo;

namespace Evvovik.Acquisition.SidexisDriver.Common
{
    /// <summary>
    /// Extension methods to convert data types from OWS data formats to plain .NET formats of the Acquisition Server
    /// </summary>
    public static class OwsConverter
    {
        /// <summary>
        /// There is no null check here, so a null argument throws on the first member access.
        /// </summary>
        public static Patient ToAcqSrvPatient(this OwsOrderPatientInfo owsPatient)
        {
            var result = new Patient();
            result.Key                     = owsPatient.Key;
            result.SirUid                  = owsPatient.SirUid;
            // CaseId is filled from Key, so the two always hold the same value after conversion.
            result.CaseId                  = owsPatient.Key;
            result.FirstName               = owsPatient.FirstName;
            result.LastName                = owsPatient.LastName;
            result.PreTitle                = owsPatient.PreTitle;
            result.PostTitle               = owsPatient.PostTitle;
            // Female and Male map directly, and any other OWS sex value becomes Undefined.
            result.Sex                     = owsPatient.Sex == OwsPatient.Sex.Female ? Sex.Female : (owsPatient.Sex == OwsPatient.Sex.Male ? Sex.Male : Sex.Undefined);
            result.BirthDate               = owsPatient.BirthDate;

            return result;            
        }

        public static UserInfo ToAcqSrvUserInfo(this OwsUsers.UserInfo owsUserInfo)
        {
            // A null user gives an empty UserInfo rather than null, so callers always receive an
            // object.
            if (owsUserInfo == null) return new UserInfo();

            var result = new UserInfo();
            result.Identity   = owsUserInfo.Identity;
            result.FirstName  = owsUserInfo.FirstName;
            result.LastName   = owsUserInfo.LastName;
            // Null roles stay null; otherwise each entry is converted by an explicit cast to
            // RoleInfo into a new array.
            result.Roles      = owsUserInfo.Roles == null ? null : owsUserInfo.Roles.Select(info => (RoleInfo)info).ToArray();
            return result;
        }

        public static OrderState ToAcqSrvOrderState(this OwsOrder.OrderState owsOrderState)
        {
            // Only the four listed states are mapped.
            switch (owsOrderState)
            {
                case OwsOrder.OrderState.scheduled:  return OrderState.Scheduled;
                case OwsOrder.OrderState.accepted:   return OrderState.Accepted;
                case OwsOrder.OrderState.inProgress: return OrderState.InProgress;
                case OwsOrder.OrderState.completed:  return OrderState.Completed;
            }
            // Any other state value ends here and throws, naming the parameter.
            throw new ArgumentOutOfRangeException("owsOrderState");
        }

        /// <summary>
        /// Converts P2K_EO_FCTID_TYPE to TempleWidthEnum .
        /// </summary>
        /// <param name="jawSize">The JawSize.</param>
        public static OwsMedia.TempleWidthEnum? ToTempleWidth(this P2K_EO_FCTID_TYPE jawSize)
        {
            // NORMAL maps to Medium rather than to a same-named value.
            switch (jawSize)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_JAW_SIZE_SMALL:  return OwsMedia.TempleWidthEnum.Small;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_JAW_SIZE_NORMAL: return OwsMedia.TempleWidthEnum.Medium;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_JAW_SIZE_LARGE:  return OwsMedia.TempleWidthEnum.Large;
            }
            // Any other function id gives null, leaving the temple width unset instead of
            // throwing.
            return null;
        }
    }
}
