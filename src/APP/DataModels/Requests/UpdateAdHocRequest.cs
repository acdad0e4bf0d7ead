/*
 * Pairs an ad hoc request with a point in time.
 */
namespace GarreRex.APP.DataModels.Requests;

public class UpdateAdHocRequest
{
    public DateTime Time { get; set; }

    public AdHocRequestDo Request { get; set; }
}
