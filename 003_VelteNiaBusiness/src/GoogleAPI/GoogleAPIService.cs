using VelteNia.BDO.Contracts;
using VelteNia.BDO.GoogleAPI;
using VelteNia.Business.Contracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelteNia.Business.GoogleAPI
{
    /// <summary>
    /// Every method forwards its arguments to the repository unchanged, so empty or null search
    /// terms and place ids reach it as given, and its results, empty lists included, come back as
    /// returned.
    /// </summary>
    public class GoogleAPIService : IGoogleAPIService
    {
        #region Properties  
        private readonly IGoogleAPIRepository boGoogleAPI;
        #endregion

        public GoogleAPIService(IGoogleAPIRepository googleAPIRepository)
        {
            // Set once here; readonly keeps the same repository for the whole life of the service.
            boGoogleAPI = googleAPIRepository;
        }

        /// <summary>
        /// This method gives list of place predictions matching the searchterm passed in parameter.
        /// </summary> 
        /// <param name="searchTerm">its a keyword or name you need to search.</param>  
        /// <returns>This method returns type of list of place predictions matching the searchterm.</returns>
        public async Task<IEnumerable<GooglePlacePrediction>> AutoCompletePredictions(string searchTerm)
        {
            // A fault in the repository call is rethrown to the caller at this await, not caught
            // here.
            return await boGoogleAPI.AutoCompletePredictions(searchTerm);
        }

        /// <summary>
        /// This method gives list of place details matching the searchterm passed in parameter.
        /// </summary> 
        /// <param name="searchTerm">its a keyword or name you need to search.</param>  
        /// <returns>This method returns type of list of place details matching the searchterm.</returns>
        public async Task<IEnumerable<GooglePlaceDetail>> AutoCompletePlaceDetails(string searchTerm)
        {
            return await boGoogleAPI.AutoCompletePlaceDetails(searchTerm);
        }        

        /// <summary>
        /// This method gives the place detail of the place id passed in parameter.
        /// </summary> 
        /// <param name="placeId">the id of the place.</param>  
        /// <returns>This method returns the place detail of the place id.</returns>
        public async Task<GooglePlaceDetail> GetPlaceDetail(string placeId)
        {
            return await boGoogleAPI.GetPlaceDetails(placeId);
        }

        /// <summary>
        /// This method gives list of text matching the searchterm passed in parameter.
        /// </summary> 
        /// <param name="searchTerm">its a keyword or name you need to search.</param>  
        /// <returns>This method returns type of list of text matching the searchterm.</returns>
        public async Task<GooglePlaceTextSearch> TextSearch(string searchTerm)
        {
            return await boGoogleAPI.TextSearch(searchTerm);
        }

        /// <summary>
        /// This method gives place photo.
        /// </summary> 
        /// <param name="photoReference">the reference of the photo.</param>  
        /// <param name="maxDimension">the maximum dimension of the photo.</param>  
        /// <returns>This method returns the place photo as a string.</returns>
        public async Task<string> GetPlacePhoto (string photoReference, int maxDimension)
        {
            // maxDimension is not range-checked here; zero or negative values are passed on as
            // they are.
            return await boGoogleAPI.GetPlacePhoto(photoReference, maxDimension);
        }        
    }
}
