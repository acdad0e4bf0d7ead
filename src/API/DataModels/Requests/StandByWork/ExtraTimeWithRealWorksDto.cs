namespace GarreRex.API.DataModels.Requests.StandByWork
{
	/// <summary>
	/// Pohotovosti a predplaceny cas s prislusnou realitou, ktora sa sem zaratava
	/// </summary>
	public class ExtraTimeWithRealWorksDto
	{
		public ExtraTimesDto ExtraTimes { get; set; }

		/// <summary>
		/// No default, so this is null when the JSON omits it.
		/// </summary>
		public List<RealWorksDto> RealWorks { get; set; }
	}
}
