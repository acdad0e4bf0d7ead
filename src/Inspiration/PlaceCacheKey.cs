/*
 * Key pairing a floor id with a day, compared by value so two instances with the same pair are
 * equal and hash alike in lookups.
 */
namespace GarreRex.Inspiration;

class PlaceCacheKey
{
    public static bool operator ==(PlaceCacheKey a, PlaceCacheKey b) =>
        a.Day == b.Day && a.FloorId == b.FloorId;
    public static bool operator !=(PlaceCacheKey a, PlaceCacheKey b) => !(a == b);

    public override bool Equals(object? obj) => obj is PlaceCacheKey place && this == place;
    public override int GetHashCode() => Day.GetHashCode() ^ FloorId.GetHashCode();

    public string FloorId { get; set; }
    public DateTime Day { get; set; }
}
