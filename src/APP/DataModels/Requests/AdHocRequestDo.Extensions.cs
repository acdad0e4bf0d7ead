/*
 * Turns a day's loaded office, remote and parking requests into display items for the app's
 * request list. Each request DTO is mapped by its runtime type to an AdHocRequestDo, with header
 * and info rows filled from the matching address or remote location. Requests missing either date
 * are dropped. When none remain, one placeholder item describes the day instead: weekend,
 * vacation, state holiday or no booking. All items then get the same grouping day, remote location
 * list and reset state.
 */
using GarreRex.API.DataModels.Places;
using GarreRex.API.DataModels.Remotes;
using GarreRex.API.DataModels.Requests;
using GarreRex.API.DataModels.Requests.App.Extensions;
using GarreRex.API.DataModels.Requests.App.Interfaces;
using GarreRex.API.DataModels.Requests.Enums;
using GarreRex.API.DataModels.Requests.T;
using GarreRex.API.Services.Helpers;
using GarreRex.Extentions;
using GarreRex.Resources;
using System.Collections.Generic;
using System.Linq;

namespace GarreRex.APP.DataModels.Requests;



public partial class AdHocRequestDo : ARequestItem
{
}

public static class AdHocRequestExtensions
{

    /// <summary>
    /// Returns an empty list for a null request. Otherwise the list is never empty, because the
    /// placeholder fills it.
    /// </summary>
    public static List<AdHocRequestDo> ToListOfAdHocRequestDo(this RequestLoadPropertiesDto request,
                                                               List<PlaceAddressView>? addresses = null,
                                                               List<RemoteTypeDto>? remoteLocations = null,
                                                               bool colleague = false)
    {
        if (request == null)
        {
            return new List<AdHocRequestDo>();
        }

        // The date filter and the later null filter together leave only requests with both dates
        // whose type one of the overloads handles.
        var ret = getBookings(request)
        .Where(r => r.DateFrom.HasValue && r.DateTo.HasValue)
        .Select(r => r.ToAdHocRequestDo(addresses, remoteLocations))
        .Where(r => r != null)
        .ToList();
        

        if(ret.Count == 0)
        {
            // The placeholder covers the whole day of request.Date, so the list still shows the
            // day when nothing is booked.
            ret.Add(request.ToHolidaysEvent<AdHocRequestDo>(colleague));

        }


        // The grouping day type comes from the request, not the item, so every item of one request
        // groups under the same day.
        ret.ForEach(r =>
        {
            r.GroupingDay = new GroupingDay()
            {
                DayType = request.ToRealDayType(),
                DateText = r.DateFrom.ToString("ddd d.MMMM yyyy"),
                Date = r.DateFrom
            };
            // For the placeholder this replaces the false that ToHolidaysEvent sets.
            r.IsWholeDayRequest = r.IsAsWholedayRequest();
            // Every item gets the whole remote location list, including office and parking items.
            r.RemotePlaces = remoteLocations;
            r.State = AdHocRequestState.None;
        });


        return ret;


    }

    /// <summary>
    /// Builds a non-request item for an empty day. The header depends on the real day type. The
    /// colleague flag picks the colleague wording for weekend, vacation and holiday, but not for
    /// the no-booking case.
    /// </summary>
    public static T ToHolidaysEvent<T>(this RequestLoadPropertiesDto request, bool colleague = false)
       where T : IRequestItem, new()
    {
        // Item1 and Item2 are used as the start and end of the day.
        var interval = DateTimeHelper.GetWholeDayDateIntervalUTC(request.Date);


        var e = new T()
        {
            DateFrom = interval.Item1,
            DateTo = interval.Item2,
            IsHolidays = true,
            IsWholeDayRequest = false,
            RequestType = RequestType.None
        };
        var date = request.Date;
        var dayType = request.ToRealDayType();

        if (dayType == RealDayType.Weekend)
        {
            //víkend
            e.HeaderRow = colleague ? localization.emptyWeekendHeaderColleague : localization.emptyWeekendHeader;


            e.InfoRow1 = request.Date.ToString("dddd d.MMMMM yyyy");
        }
        else
        if (dayType == RealDayType.Vacation)
        {
            //Dovolená
            e.HeaderRow = colleague ? localization.emptyVacationHeaderColleague : localization.emptyVacationHeader;


            e.InfoRow1 = request.Date.ToString("dddd d.MMMMM yyyy");
        }
        else
        if (dayType == RealDayType.StateHolidays)
        {
            e.HeaderRow = colleague ? localization.emptyHolidayHeaderColleague : localization.emptyHolidayHeader;
            e.IsStateHoliday = true;
            var defaultName = date.ToString("dddd d.MMMMM yyyy");


            // Uses the holiday's own name when it has one, otherwise the formatted date.
            e.InfoRow1 = (!string.IsNullOrEmpty(request?.Holiday?.Name)) ? request?.Holiday?.Name : defaultName;
        }
        else
        {
            // Other day types get no info row.
            e.HeaderRow = localization.noBooking;
        }

        return e;
    }

    /// <summary>
    /// Dispatches on the runtime type: bookings and parkings take addresses, remotes take remote
    /// locations. Any other type yields null, which the caller filters out.
    /// </summary>
    private static AdHocRequestDo? ToAdHocRequestDo<T>(this T book, List<PlaceAddressView>? addresses = null, List<RemoteTypeDto>? remoteLocations = null)
     where T : IRequestDto
    {
        return book switch
        {
            BookingRequestDto booking => booking.ToAdHocRequestDo(addresses),
            RemotesDto remote => remote.ToAdHocRequestDo(remoteLocations),

            ParkingRequestDto parking => parking.ToAdHocRequestDo(addresses),


            _ => null

        };


    }


    /// <summary>
    /// Checks the dates again because this overload is public and may be called directly.
    /// </summary>
    public static AdHocRequestDo? ToAdHocRequestDo(this BookingRequestDto book,  List<PlaceAddressView>? addresses = null)
    {
        if (!book.DateFrom.HasValue || !book.DateTo.HasValue)
        {
            return null;
        }


        var ret = new AdHocRequestDo()
        {
            Id = book.Id,
            RequestType = RequestType.Office,
            DateFrom = book.DateFrom.Value,
            DateTo = book.DateTo.Value,
            IsBusinessTrip = book.BusinessTrip,
            HeaderRow = book.ToItemHeaderRow(),
            PlaceId = book.PlaceId,
            CheckInDate = book.CheckInDate
        };

        if (addresses != null)
        {
            // If no address has this PlaceId, both info rows stay null.
            ret.InfoRow1 = addresses.FirstOrDefault(r => r.PlaceId == book.PlaceId)?.ToInfoRow1();
            ret.InfoRow2 = addresses.FirstOrDefault(r => r.PlaceId == book.PlaceId)?.ToInfoRow2();
        }

        return ret;
    }


    public static AdHocRequestDo? ToAdHocRequestDo(this RemotesDto book, List<RemoteTypeDto>? remoteLocations = null)
    {
        if (!book.DateFrom.HasValue || !book.DateTo.HasValue)
        {
            return null;
        }


        var ret = new AdHocRequestDo()
        {
            Id = book.Id,
            RequestType = RequestType.Remote,
            DateFrom = book.DateFrom.Value,
            DateTo = book.DateTo.Value,
            IsBusinessTrip = book.BusinessTrip,
            HeaderRow = book.ToItemHeaderRow(),
            RemotePlaceCode = book.Location,
            ApprovalStatusId = book.ApprovalStatusId
        };

        if (remoteLocations != null)
        {
            // InfoRow1 is set only when remote locations are given. InfoRow2 below is always set.
            ret.InfoRow1 = book.ToRemoteRow1_normal(remoteLocations);
        }

        ret.InfoRow2 = book.ToRemoteRow2();

        return ret;
    }


    /// <summary>
    /// Unlike office bookings, no business-trip flag is copied, and the header includes the licence
    /// plate.
    /// </summary>
    public static AdHocRequestDo? ToAdHocRequestDo(this ParkingRequestDto book, List<PlaceAddressView>? addresses = null)
    {
        if (!book.DateFrom.HasValue || !book.DateTo.HasValue)
        {
            return null;
        }


        var ret = new AdHocRequestDo()
        {
            Id = book.Id,
            RequestType = RequestType.Parking,
            DateFrom = book.DateFrom.Value,
            DateTo = book.DateTo.Value,
            HeaderRow = book.ToItemHeaderWithPlate(),
            PlaceId = book.PlaceId,
            LicencePlate = book.LicensePlate
        };

        if (addresses != null)
        {
            ret.InfoRow1 = addresses.FirstOrDefault(r => r.PlaceId == book.PlaceId)?.ToInfoRow1();
            ret.InfoRow2 = addresses.FirstOrDefault(r => r.PlaceId == book.PlaceId)?.ToInfoRow2();
        }

        return ret;
    }


    /// <summary>
    /// Null collections count as empty. Items are ordered offices, then remotes, then parkings, and
    /// the caller keeps that order.
    /// </summary>
    private static IEnumerable<IRequestDto> getBookings(RequestLoadPropertiesDto request)
    {
        var offices = request.OfficePlannings ?? new IRequestDto[] { };
        var remotes = request.RemotesWorks ?? new IRequestDto[] { };
        var parkings = request.EmployeeParkings ?? new IRequestDto[] { };

        return offices.Concat(remotes).Concat(parkings).ToList();
    }






}
