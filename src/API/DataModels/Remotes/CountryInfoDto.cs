namespace GarreRex.API.DataModels.Remotes
{
    /// <summary>
    /// A country's booking settings; AllowedHourSplit is the time slot length in minutes.
    /// </summary>
    public class CountryInfoDto
    {
        public int? AllowedHourSplit { get; set; }
    }
}
