// Stand-in for the Google Places web service, which can't be had here: the autocomplete, details,
// text search and photo paths that GoogleApiRepository calls (UriUtility), answered from the venues
// of seed.json with the JSON keys of VelteNia.BDO's result-set classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using VelteNia.BDO.GoogleAPI.ResultSets;
using static VelteNia.Backend.BackendServer;
using static VelteNia.BDO.GoogleAPI.ResultSets.GoogleMapsAutoCompletePredictions;

namespace VelteNia.Backend
{
    internal sealed class Places
    {
        private readonly List<GoogleMapsPlaceDetailsResult.Result> venues;

        public Places(List<GoogleMapsPlaceDetailsResult.Result> venues)
        {
            this.venues = venues;
        }

        public void Map(WebApplication app)
        {
            app.MapGet("/maps/api/place/autocomplete/json", AutoComplete);
            app.MapGet("/maps/api/place/details/json", Details);
            app.MapGet("/maps/api/place/textsearch/json", TextSearch);
            app.MapGet("/maps/api/place/photo", Photo);
        }

        /// <summary>
        /// The venues with every word of text in their name or address.
        /// </summary>
        private List<GoogleMapsPlaceDetailsResult.Result> Find(string text)
        {
            var words = (text ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            return venues.Where(v => words.Length > 0 && words.All(w => (v.name + " " + v.formatted_address).Contains(w, StringComparison.OrdinalIgnoreCase))).ToList();
        }

        private static string Status(int count) => count == 0 ? "ZERO_RESULTS" : "OK";

        private IResult AutoComplete(HttpRequest request)
        {
            var type = Query(request, "types");
            var predictions = Find(Query(request, "input")).Where(v => type == null || v.types.Contains(type)).Select(v => new Prediction
            {
                description = v.name + ", " + v.formatted_address,
                place_id = v.place_id,
                types = v.types,
                structured_formatting = new StructuredFormatting { main_text = v.name, secondary_text = v.formatted_address }
            }).ToList();
            return Json(new GoogleMapsAutoCompletePredictions { predictions = predictions, status = Status(predictions.Count) });
        }

        private IResult Details(HttpRequest request)
        {
            var venue = venues.FirstOrDefault(v => v.place_id == Query(request, "placeid"));
            return Json(new GoogleMapsPlaceDetailsResult { html_attributions = new List<object>(), result = venue, status = venue == null ? "NOT_FOUND" : "OK" });
        }

        private IResult TextSearch(HttpRequest request)
        {
            var results = Find(Query(request, "query")).Select(v => new GoogleMapsTextSearchResult.Result
            {
                formatted_address = v.formatted_address,
                geometry = v.geometry,
                name = v.name,
                photos = v.photos,
                place_id = v.place_id,
                reference = v.place_id,
                types = v.types
            }).ToList();
            return Json(new GoogleMapsTextSearchResult { html_attributions = new List<object>(), results = results, status = Status(results.Count) });
        }

        /// <summary>
        /// The photo as an SVG picture, scaled down (never up) to fit maxwidth by maxheight.
        /// </summary>
        private IResult Photo(HttpRequest request)
        {
            var reference = Query(request, "photoreference");
            var venue = venues.FirstOrDefault(v => v.photos != null && v.photos.Any(p => p.photo_reference == reference));
            if (venue == null) return Error(404, "Photo " + reference + " not found");
            var photo = venue.photos.First(p => p.photo_reference == reference);
            var scale = Math.Min(1, Math.Min(Limit(request, "maxwidth") / photo.width, Limit(request, "maxheight") / photo.height));
            var width = (int)Math.Round(photo.width * scale);
            var height = (int)Math.Round(photo.height * scale);
            return Results.Text(
                $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{width}\" height=\"{height}\" viewBox=\"0 0 {photo.width} {photo.height}\">"
                + $"<rect width=\"100%\" height=\"100%\" fill=\"#35556b\"/><text x=\"50%\" y=\"50%\" font-size=\"{photo.height / 10}\" fill=\"#fff\" text-anchor=\"middle\">"
                + SecurityElement.Escape(venue.name) + "</text></svg>",
                "image/svg+xml");
        }

        private static double Limit(HttpRequest request, string key) => int.TryParse(Query(request, key), out var value) ? value : double.PositiveInfinity;
    }
}
