/*
 * Flattens a request bundle into one SimpleAdhocDto array, with one entry for each office booking,
 * parking and remote-work request, each tagged with its TempTypes value. Each single-request
 * ArgMapping overload maps one kind of request. The bundle overload calls them in a fixed order. A
 * separate helper decides whether remote work is allowed on a given day.
 */
using System;
using System.Collections.Generic;

using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.T;

namespace GarreRex.Extentions
{
    public static class ReqMapper
    {

        /// <summary>
        /// Returns false only for Saturday and Sunday, the same days that IsWeekend in
        /// DateTimeExtentions counts as weekend.
        /// </summary>
        public static bool allowRemoteWorking(DateTime day)
        {
            if (day.DayOfWeek == DayOfWeek.Sunday) return false;
            else if (day.DayOfWeek == DayOfWeek.Saturday) return false;
            else return true;
         }
        /// <summary>
        /// The output order follows the loops: all office plannings, then parkings, then remote
        /// works. Three empty collections give an empty array.
        /// </summary>
        public static SimpleAdhocDto[] ArgMapping(this RequestLoadPropertiesDto reqs)
        {
            List<SimpleAdhocDto> _reqs = new List<SimpleAdhocDto>();
            foreach (var r in reqs.OfficePlannings) _reqs.Add(r.ArgMapping());
            foreach (var p in reqs.EmployeeParkings) _reqs.Add(p.ArgMapping());
            foreach (var q in reqs.RemotesWorks) _reqs.Add(q.ArgMapping());
            return _reqs.ToArray();
        }
        /// <summary>
        /// Both dates are read through .Value, so they must be set before mapping.
        /// </summary>
        public static SimpleAdhocDto ArgMapping(this BookingRequestDto op)
        {
            return new SimpleAdhocDto()
            {
                BusinessTrip = op.BusinessTrip,
                DateFrom = op.DateFrom.Value,
                DateTo = op.DateTo.Value,
                PlaceId = op.PlaceId,
                TempTypeId = TempTypes.TEMP_TYPE_BOOKING
            };
        }
        public static SimpleAdhocDto ArgMapping(this ParkingRequestDto ep)
        {
            return new SimpleAdhocDto
            {
                DateFrom = ep.DateFrom.Value,
                DateTo = ep.DateTo.Value,
                PlaceId = ep.PlaceId,
                LicensePlate = ep.LicensePlate,
                TempTypeId = TempTypes.TEMP_TYPE_PARKING
            };
        }
        /// <summary>
        /// Remote work has no place, so PlaceId gets the literal "n/a" instead.
        /// </summary>
        public static SimpleAdhocDto ArgMapping(this RemotesDto rw)
        {
            return new SimpleAdhocDto()
            {
                PlaceId = "n/a",
                TempTypeId = TempTypes.TEMP_TYPE_ADHOC_REMOTE,
                DateFrom = rw.DateFrom.Value,
                DateTo = rw.DateTo.Value,
                Location = rw.Location,
                Description = rw.Description
            };
        }
    }
}
