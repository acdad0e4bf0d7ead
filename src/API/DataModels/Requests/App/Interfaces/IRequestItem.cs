/*
 * Contract for one request entry grouped by day: type, date range, optional check-in, three text
 * rows, licence plate, trip and holiday flags, edit state and place id.
 */
using System.ComponentModel;
using GarreRex.API.DataModels.Requests.Enums;

namespace GarreRex.API.DataModels.Requests.App.Interfaces;

/// <summary>
/// Also carries the IRemoteWorkRequest approval flags and raises PropertyChanged so listeners learn
/// of property changes.
/// </summary>
public interface IRequestItem : IRemoteWorkRequest, INotifyPropertyChanged
{
    string Id { get; set; }

    IGroupingDay GroupingDay { get; set; } 

    RequestType RequestType { get; set; }

    DateTime DateFrom { get; set; }
    DateTime DateTo { get; set; }
    DateTime? CheckInDate { get; set; }
    bool WasDoneCheckIn { get; }

    bool IsWholeDayRequest { get; set; } 

    string  HeaderRow { get; set; }
    string  InfoRow1 { get; set; }
    string  InfoRow2 { get; set; }

    string LicencePlate { get; set; }  
        
    bool IsBusinessTrip { get; set; }

    bool IsHolidays { get; set; }
        
    bool IsStateHoliday { get; set; }

    AdHocRequestState State { get; set; }    
         
    string PlaceId { get; set;}
}
