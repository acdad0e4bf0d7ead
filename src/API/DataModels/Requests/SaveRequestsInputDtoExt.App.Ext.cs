/*
 * Counts, or checks for, the four record lists carried by a SaveRequestsInputDto.
 */
using GarreRex.API.DataModels.Requests.T;

using System.Linq;

namespace GarreRex.API.DataModels.Requests
{
    public static class SaveRequestsInputDtoExt
    {

        public static bool HasAnyRecords( this SaveRequestsInputDto me ) 
        {
            // Unlike CountRecords, this has no null guard, so a null list makes Any() throw
            // ArgumentNullException.
            return me.RemotesWorks.Any() || me.OfficePlannings.Any() || me.EmployeeParkings.Any() || me.RecordsToDelete.Any();
        }

        public static int CountRecords( this SaveRequestsInputDto me )
        {
            // A null list counts as zero: 2 remote works, null plannings, 1 parking and 0
            // deletions give 3.
            return ( me.RemotesWorks?.Count ?? 0 ) + ( me.OfficePlannings?.Count ?? 0 ) + ( me.EmployeeParkings?.Count ?? 0 ) + ( me.RecordsToDelete?.Count ?? 0 );
        }

    }
}
