/*
 * Turns any IPlace into one of two flat objects, a PlaceDo or a PlaceAddressView, by copying the
 * same seven properties one to one. Both are stateless extension methods, called as
 * place.ToPlaceDo() or place.ToPlaceAddressView().
 */
using Microsoft.VisualBasic;
using GarreRex.API.DataModels.Places.App.Interfaces;


namespace GarreRex.API.DataModels.Places.App.Extensions
{
    public static class PlaceExtension
    {

        /// <summary>
        /// A null inPlace is not checked, so reading its first property throws a
        /// NullReferenceException.
        /// </summary>
        public static PlaceDo ToPlaceDo( this IPlace inPlace ) 
        {
            return new PlaceDo()
            {
                CountryName = inPlace.CountryName,
                FloorName = inPlace.FloorName,
                LocationAddress = inPlace.LocationAddress,
                LocationName = inPlace.LocationName,
                PlaceId = inPlace.PlaceId,
                PlaceName = inPlace.PlaceName,
                ZoneName = inPlace.ZoneName,
            };
        }

        /// <summary>
        /// This copies the same seven properties as ToPlaceDo, so a property added to IPlace must
        /// be mapped in both methods.
        /// </summary>
        public static PlaceAddressView ToPlaceAddressView( this IPlace inPlace ) { 
            
            return new PlaceAddressView()
            {
                CountryName = inPlace.CountryName,
                FloorName = inPlace.FloorName,
                LocationAddress = inPlace.LocationAddress,
                LocationName = inPlace.LocationName,
                PlaceId = inPlace.PlaceId,
                PlaceName = inPlace.PlaceName,
                ZoneName = inPlace.ZoneName,
            };
        }

    }
}
