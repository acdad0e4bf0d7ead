namespace GarreRex.API.DataModels.Remotes
{
    /// <summary>
    /// The remote work locations the user may choose from.
    /// </summary>
    public class RemoteTypeCollectionDto
    {
        public List<RemoteTypeDto> Result { get; set; }
    }
}
