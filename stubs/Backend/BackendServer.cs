// Stand-in for the app's mobile backend (the custom APIs that the repositories in 004_VelteNiaData
// call through MobileServiceClient) and for the Google Places web service (the paths that
// GoogleApiRepository builds): neither can be had here. It serves the data in seed.json beside it
// and keeps gigs and set lists in memory; bodies are Newtonsoft JSON of the VelteNia.BDO entities.
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using VelteNia.BDO.Authentication;
using VelteNia.BDO.Countries;
using VelteNia.BDO.GoogleAPI.ResultSets;
using VelteNia.BDO.Gigs;
using VelteNia.BDO.Other;
using VelteNia.BDO.SetLists;
using VelteNia.BDO.Users;
using VelteNia.BDO.Works;
using static VelteNia.Backend.BackendServer;

namespace VelteNia.Backend
{
    public static class BackendServer
    {
        /// <summary>
        /// Starts both stand-ins on url; "http://127.0.0.1:0" takes a free port, and the returned
        /// app's Urls then hold the address bound. Disposing the app stops it.
        /// </summary>
        public static WebApplication Start(string url)
        {
            var builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            new Backend(seed).Map(app);
            new Places(seed.Places).Map(app);
            app.Start();
            return app;
        }

        internal static IResult Json(object value, int status = 200) => Results.Text(JsonConvert.SerializeObject(value), "application/json", null, status);

        /// <summary>
        /// MobileServiceClient takes an error's text from the "message" of its JSON body.
        /// </summary>
        internal static IResult Error(int status, string message) => Json(new { message }, status);

        internal static IResult Found(object value, string what) => value == null ? Error(404, what + " not found") : Json(value);

        internal static string Query(HttpRequest request, string key) => request.Query.TryGetValue(key, out var value) ? value.ToString() : null;
    }

    /// <summary>
    /// The contents of seed.json. Set lists name their works by IXVAREL work number only.
    /// </summary>
    internal class Seed
    {
        public List<SeedUser> Users;
        public List<Country> Countries;
        /// <summary>
        /// The place lookup's country code for each country whose TypeCode differs from it; the app
        /// asks for a country by either.
        /// </summary>
        public Dictionary<string, string> GoogleTypeCodes;
        public List<GigPerformanceType> PerformanceTypes;
        /// <summary>
        /// "MM-ddTHH:mm" in Irish time, every year.
        /// </summary>
        public List<string> Deadlines;
        public List<Work> Works;
        public Dictionary<string, List<Gig>> Gigs;
        public List<SetList> SetLists;
        public List<GoogleMapsPlaceDetailsResult.Result> Places;
    }

    internal class SeedUser
    {
        public string Username;
        /// <summary>
        /// One for each CAE number of the user; the IsDefault one is used when none is asked for.
        /// </summary>
        public List<IxvarelUser> Accounts;
    }

    /// <summary>
    /// The custom APIs at /api/{name}; the query values present pick what a GET returns. A gig is
    /// added for the CAE number signed in last (Login or User).
    /// </summary>
    internal sealed class Backend
    {
        private readonly Seed seed;
        private readonly object sync = new object();
        private readonly List<(string Cae, Gig Gig)> gigs;
        private int lastGigId, lastSetListId, lastWorkCode;
        private Login signedIn;

        public Backend(Seed seed)
        {
            this.seed = seed;
            foreach (var setList in seed.SetLists)
            {
                setList.Works = setList.Works.Select(w => seed.Works.First(c => c.IXVARELWorkNumber == w.IXVARELWorkNumber)).ToList();
            }
            gigs = seed.Gigs.SelectMany(p => p.Value.Select(g => (p.Key, Complete(g)))).ToList();
            lastGigId = gigs.Max(g => g.Gig.Id ?? 0);
            lastSetListId = seed.SetLists.Max(s => s.Id ?? 0);
            lastWorkCode = seed.Works.Max(w => w.WorkCode);
        }

        public void Map(WebApplication app)
        {
            app.MapGet("/api/Country", GetCountry);
            app.MapGet("/api/DeadLine", GetDeadline);
            app.MapGet("/api/GigPerformanceType", GetPerformanceType);
            app.MapGet("/api/Gig", GetGigs);
            app.MapPost("/api/Gig", AddGig);
            app.MapPut("/api/Gig", UpdateGig);
            app.MapDelete("/api/Gig", DeleteGig);
            app.MapGet("/api/SetList", GetSetLists);
            app.MapPost("/api/SetList", PostSetList);
            app.MapPut("/api/SetList", PutSetList);
            app.MapDelete("/api/SetList", DeleteSetList);
            app.MapGet("/api/Work", GetWorks);
            app.MapPost("/api/Work", AddCover);
            app.MapPost("/api/Authentication/Login", Login);
            app.MapGet("/api/Authentication/User", GetUser);
            app.MapGet("/api/Authentication/CAENumbers", GetCaeNumbers);
            app.MapPost("/api/Authentication/Logout", Logout);
        }

        private IResult GetCountry(HttpRequest request)
        {
            var id = Query(request, "id");
            var name = Query(request, "name");
            if (id != null) return Found(seed.Countries.FirstOrDefault(c => c.Id.ToString() == id), "Country " + id);
            if (name != null) return Found(seed.Countries.FirstOrDefault(c => c.TypeCode == name || c.TypeCode == seed.GoogleTypeCodes.GetValueOrDefault(name)), "Country " + name);
            return Json(seed.Countries);
        }

        private IResult GetDeadline(HttpRequest request)
        {
            var now = DateTime.SpecifyKind(BritishSummerTime.Now(), DateTimeKind.Unspecified);
            var next = new[] { now.Year, now.Year + 1 }
                .SelectMany(year => seed.Deadlines.Select(d => DateTime.ParseExact(year + "-" + d, "yyyy-MM-dd'T'HH:mm", CultureInfo.InvariantCulture)))
                .Where(d => d > now).Min();
            return Json(new Deadline { ServerTimeStamp = now, Value = next });
        }

        private IResult GetPerformanceType(HttpRequest request)
        {
            var id = Query(request, "id");
            var typeCode = Query(request, "typeCode");
            if (id != null) return Found(seed.PerformanceTypes.FirstOrDefault(t => t.TypeNo.ToString() == id), "Performance type " + id);
            if (typeCode != null) return Found(seed.PerformanceTypes.FirstOrDefault(t => t.TypeCode == typeCode), "Performance type " + typeCode);
            return Json(seed.PerformanceTypes);
        }

        private IResult GetGigs(HttpRequest request)
        {
            var id = Query(request, "id");
            var caeNumber = Query(request, "caeNumber");
            lock (sync)
            {
                if (id != null) return Found(gigs.Select(g => g.Gig).FirstOrDefault(g => g.Id.ToString() == id), "Gig " + id);
                return Json(Page(gigs.Where(g => g.Cae == caeNumber).Select(g => g.Gig).OrderByDescending(g => g.PerfDate).ThenByDescending(g => g.Id), request));
            }
        }

        private async Task<IResult> AddGig(HttpRequest request)
        {
            var gig = await Body<Gig>(request);
            lock (sync)
            {
                if (signedIn == null) return Error(401, "Nobody is signed in");
                var error = Save(gig);
                if (error != null) return error;
                gig.Id = ++lastGigId;
                gig.Status = GigStatus.Pending;
                gigs.Add((signedIn.CAENumber, gig));
                return Json(gig);
            }
        }

        private async Task<IResult> UpdateGig(HttpRequest request)
        {
            var gig = await Body<Gig>(request);
            lock (sync)
            {
                var i = gigs.FindIndex(g => g.Gig.Id == gig.Id);
                if (i < 0) return Error(404, "Gig " + gig.Id + " not found");
                var error = Save(gig);
                if (error != null) return error;
                // The status is the society's to set, not the sender's.
                gig.Status = gigs[i].Gig.Status;
                gigs[i] = (gigs[i].Cae, gig);
                return Json(gig);
            }
        }

        private async Task<IResult> DeleteGig(HttpRequest request)
        {
            var gig = await Body<Gig>(request);
            lock (sync)
            {
                return gigs.RemoveAll(g => g.Gig.Id == gig.Id) == 0 ? Error(404, "Gig " + gig.Id + " not found") : Json(gig);
            }
        }

        /// <summary>
        /// Validates the gig, stores its set list (a new one gets its number) and fills in the
        /// performance type and country its ids name. Returns the error, or null.
        /// </summary>
        private IResult Save(Gig gig)
        {
            var invalid = Invalid(gig) ?? (gig.SetList == null ? null : Invalid(gig.SetList));
            if (invalid != null) return Error(400, invalid);
            if (gig.SetList != null)
            {
                var setList = gig.SetList.IsNew || (gig.SetList.Id ?? 0) == 0 ? AddSetList(gig.SetList) : UpdateSetList(gig.SetList);
                if (setList == null) return Error(404, "Set list " + gig.SetList.Id + " not found");
                gig.IXVARELSetListNumber = setList.IXVARELProductNumber;
                gig.SetList = null;
            }
            Complete(gig).LastModifiedDate = DateTime.Now;
            return null;
        }

        private Gig Complete(Gig gig)
        {
            gig.PerformanceType = seed.PerformanceTypes.FirstOrDefault(t => t.TypeNo == gig.PerformanceTypeTypeNo);
            gig.Venue.Country = seed.Countries.FirstOrDefault(c => c.Id == gig.Venue.CountryId) ?? gig.Venue.Country;
            return gig;
        }

        private IResult GetSetLists(HttpRequest request)
        {
            var number = Query(request, "ixvarelProductNumber");
            lock (sync)
            {
                if (number != null) return Found(seed.SetLists.FirstOrDefault(s => s.IXVARELProductNumber == number), "Set list " + number);
                return Json(Page(seed.SetLists.OrderBy(s => s.Id), request));
            }
        }

        private async Task<IResult> PostSetList(HttpRequest request)
        {
            var setList = await Body<SetList>(request);
            var invalid = Invalid(setList);
            if (invalid != null) return Error(400, invalid);
            lock (sync) return Json(AddSetList(setList));
        }

        private async Task<IResult> PutSetList(HttpRequest request)
        {
            var setList = await Body<SetList>(request);
            var invalid = Invalid(setList);
            if (invalid != null) return Error(400, invalid);
            lock (sync) return Found(UpdateSetList(setList), "Set list " + setList.Id);
        }

        private async Task<IResult> DeleteSetList(HttpRequest request)
        {
            var setList = await Body<SetList>(request);
            lock (sync)
            {
                return seed.SetLists.RemoveAll(s => s.Id == setList.Id) == 0 ? Error(404, "Set list " + setList.Id + " not found") : Json(setList);
            }
        }

        private SetList AddSetList(SetList setList)
        {
            setList.Id = ++lastSetListId;
            setList.IXVARELProductNumber = "SL" + setList.Id.Value.ToString("D6");
            setList.IsNew = false;
            seed.SetLists.Add(setList);
            return setList;
        }

        /// <summary>
        /// Replaces the stored set list of the same id, keeping its number; null when none has it.
        /// </summary>
        private SetList UpdateSetList(SetList setList)
        {
            var i = seed.SetLists.FindIndex(s => s.Id == setList.Id);
            if (i < 0) return null;
            setList.IXVARELProductNumber = seed.SetLists[i].IXVARELProductNumber;
            setList.IsNew = false;
            return seed.SetLists[i] = setList;
        }

        private IResult GetWorks(HttpRequest request)
        {
            var title = Query(request, "title");
            var searchType = Query(request, "searchType");
            if (title == null) return Json(seed.Works);
            if (!Enum.TryParse(searchType, out SearchType type) || !Enum.IsDefined(type)) return Error(400, "Unknown search type " + searchType);
            Func<string, bool> matches = type switch
            {
                SearchType.BeginsWith => t => t.StartsWith(title, StringComparison.OrdinalIgnoreCase),
                SearchType.ExactMatch => t => t.Equals(title, StringComparison.OrdinalIgnoreCase),
                // Up to one edit in four letters of the title asked for.
                _ => t => Distance(title.ToLowerInvariant(), t.ToLowerInvariant()) <= title.Length / 4
            };
            return Json(seed.Works.Where(w => matches(w.Title)).OrderBy(w => w.Title).ToList());
        }

        /// <summary>
        /// The fewest edits that turn term into some part of text (0 when text contains it).
        /// </summary>
        private static int Distance(string term, string text)
        {
            var row = new int[text.Length + 1];
            for (var i = 1; i <= term.Length; i++)
            {
                var diagonal = row[0];
                row[0] = i;
                for (var j = 1; j <= text.Length; j++)
                {
                    var above = row[j];
                    row[j] = Math.Min(Math.Min(above, row[j - 1]) + 1, diagonal + (term[i - 1] == text[j - 1] ? 0 : 1));
                    diagonal = above;
                }
            }
            return row.Min();
        }

        /// <summary>
        /// A cover gets a work code of its own and no IXVAREL work number.
        /// </summary>
        private async Task<IResult> AddCover(HttpRequest request)
        {
            var work = await Body<Work>(request);
            var invalid = Invalid(work);
            if (invalid != null) return Error(400, invalid);
            lock (sync) work.WorkCode = ++lastWorkCode;
            work.IXVARELWorkNumber = null;
            return Json(work);
        }

        private async Task<IResult> Login(HttpRequest request)
        {
            var login = await Body<Login>(request);
            var account = Account(login.Username, login.CAENumber);
            if (account == null) return Error(401, $"No account for {login.Username} {login.CAENumber}");
            lock (sync) signedIn = new Login(login.Username, account.CAENumber, login.AuthenticationToken);
            return Json(Copy(account, true));
        }

        private IResult GetUser(HttpRequest request)
        {
            var username = Query(request, "username");
            var account = Account(username, Query(request, "caeNumber"));
            if (account == null) return Error(404, $"No account for {username} {Query(request, "caeNumber")}");
            lock (sync) signedIn = new Login(username, account.CAENumber, null);
            return Json(Copy(account, true));
        }

        private IResult GetCaeNumbers(HttpRequest request)
        {
            var username = Query(request, "username");
            var accounts = User(username)?.Accounts;
            if (accounts == null) return Error(404, "Unknown user " + username);
            return Json(accounts.Select(a => Copy(a, a.CAENumber == Query(request, "caeNumber"))).ToList());
        }

        private async Task<IResult> Logout(HttpRequest request)
        {
            var login = await Body<Login>(request);
            lock (sync)
            {
                if (string.Equals(signedIn?.Username, login?.Username, StringComparison.OrdinalIgnoreCase)) signedIn = null;
            }
            return Results.NoContent();
        }

        private SeedUser User(string username) => seed.Users.FirstOrDefault(u => string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The user's account for caeNumber, or the default one when none is asked for; null when
        /// either is unknown.
        /// </summary>
        private IxvarelUser Account(string username, string caeNumber) =>
            User(username)?.Accounts.FirstOrDefault(a => string.IsNullOrEmpty(caeNumber) ? a.IsDefault : a.CAENumber == caeNumber);

        private static IxvarelUser Copy(IxvarelUser account, bool active) => new IxvarelUser
        {
            UserId = account.UserId, CAENumber = account.CAENumber, FirstName = account.FirstName, LastName = account.LastName,
            IsDefault = account.IsDefault, IsActive = active
        };

        private static List<T> Page<T>(IEnumerable<T> items, HttpRequest request) =>
            items.Skip(int.Parse(Query(request, "start") ?? "0")).Take(int.Parse(Query(request, "count") ?? "10")).ToList();

        private static async Task<T> Body<T>(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body);
            return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
        }

        /// <summary>
        /// The first message of the entity's own validation attributes, or null when it passes.
        /// </summary>
        private static string Invalid(object entity)
        {
            var errors = new List<ValidationResult>();
            return Validator.TryValidateObject(entity, new ValidationContext(entity), errors, true) ? null : errors[0].ErrorMessage;
        }
    }
}
