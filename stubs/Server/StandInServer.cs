// Stand-in for the game's three servers: the game API, the account API and the update server, on
// one address of this machine, with its state in memory. Premium codes, gift cards and premium
// status exist only when a caller of AddPremiumCode, AddGiftCard or SetPremium creates them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public class StandInServer
    {
        class User
        {
            public int ID;
            public string Pseudo, Email, Password, Prefs;
            public DateTime RegisterDate;
            public bool Premium;
            public readonly HashSet<string> Games = new();
        }

        class Entry
        {
            public int ID, UserID, Score, Stars;
            public string Level, Pseudo;
        }

        /// <summary>A 1x1 blank PNG, every user's avatar.</summary>
        static readonly byte[] Avatar = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        readonly HttpListener _listener = new();
        readonly string _version;
        readonly JObject _levels = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "levels.json")));
        readonly List<User> _users = new();
        readonly Dictionary<string, User> _tokens = new();
        readonly List<Entry> _scores = new();
        readonly HashSet<string> _premiumCodes = new();
        readonly Dictionary<string, (string game, bool used)> _giftCards = new();

        public StandInServer(string version) => _version = version;

        public void AddPremiumCode(string code)
        {
            lock (this) _premiumCodes.Add(code);
        }

        public void AddGiftCard(string code, string game)
        {
            lock (this) _giftCards[code] = (game, false);
        }

        public void SetPremium(string pseudo)
        {
            lock (this) _users.First(u => u.Pseudo == pseudo).Premium = true;
        }

        /// <summary>Serves http://127.0.0.1:port/ until the process ends.</summary>
        public string Start(int port)
        {
            var address = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(address);
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    _ = Task.Run(() => Serve(context));
                }
            });
            return address.TrimEnd('/');
        }

        void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var body = new StreamReader(request.InputStream).ReadToEnd();
            object answer;
            lock (this)
            {
                var user = request.Headers["Token"] is { } token && _tokens.TryGetValue(token, out var u) ? u : null;
                var path = request.Url!.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                var route = request.HttpMethod + " " + string.Join('/', path.Take(3));
                var arg = path.Length > 3 ? Uri.UnescapeDataString(path[3]) : null;
                var json = body.StartsWith('{') ? JObject.Parse(body) : new JObject();
                answer = route switch
                {
                    "GET version.php" => _version,
                    "POST api/1.1/auth" => _users.FirstOrDefault(x => x.Pseudo == (string)json["username"] && x.Password == (string)json["password"]) is { } found
                        ? NewToken(found) : "Authentification failed!",
                    "POST api/1.1/register" => Register(json),
                    "GET api/1.1/getuserdata" => _users.FirstOrDefault(x => x.Pseudo == arg) is { } found
                        ? new { found.ID, found.Pseudo, found.Email, found.RegisterDate } : null,
                    "GET api/1.1/avatar" => _users.Any(x => x.ID.ToString() == arg) ? Avatar : null,
                    "GET api/2.0/dailylevel" => _levels["Daily"],
                    "GET api/2.0/premiumlevels" => _levels["Premium"],
                    "GET api/2.0/scoreboard" => _scores.Where(s => s.Level == arg).OrderByDescending(s => s.Score),
                    "GET api/2.0/userscoreboard" => _scores.Where(s => s.UserID.ToString() == arg),
                    _ when user is null => null,
                    "POST api/1.1/connectgame" => user.Games.Add((string)json["Game"]) || true,
                    "POST api/1.1/giftcard" => GiftCard((string)json["Code"], (string)json["Game"]),
                    "GET api/2.0/getpremiumstatus" when arg == user.ID.ToString() => new
                    {
                        Item1 = user.Premium,
                        Item2 = Sha256(user.Premium ? user.Pseudo + user.ID + Token(user) : Token(user) + user.ID + user.Pseudo)
                    },
                    "POST api/2.0/enablepremium" => EnablePremium(user, (string)json["Code"]),
                    "POST api/2.0/insertscore" => InsertScore(user, json),
                    "GET api/2.0/getplayerprefs" => user.Prefs ?? "",
                    "POST api/2.0/setplayerprefs" => (user.Prefs = body) != null,
                    _ => null
                };
            }
            byte[] bytes = answer switch
            {
                null => Encoding.UTF8.GetBytes("Not found or not allowed"),
                byte[] raw => raw,
                string text => Encoding.UTF8.GetBytes(text),
                _ => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer))
            };
            context.Response.StatusCode = answer is null ? 404 : 200;
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }

        string Token(User user) => _tokens.First(t => t.Value == user).Key;

        string NewToken(User user)
        {
            var token = string.Concat(RandomNumberGenerator.GetItems("abcdefghijklmnopqrstuvwxyz0123456789".AsSpan(), 50));
            foreach (var old in _tokens.Where(t => t.Value == user).ToList()) _tokens.Remove(old.Key);
            _tokens[token] = user;
            return token;
        }

        string Register(JObject json)
        {
            var pseudo = (string)json["Pseudo"];
            var email = (string)json["Email"];
            if (_users.Any(u => u.Pseudo == pseudo || u.Email == email)) return "Pseudo/Email already exists";
            var user = new User { ID = _users.Count + 1, Pseudo = pseudo, Email = email, Password = (string)json["Password"], RegisterDate = (DateTime)json["RegisterDate"] };
            _users.Add(user);
            return NewToken(user);
        }

        string GiftCard(string code, string game)
        {
            if (code is null || !_giftCards.TryGetValue(code, out var card)) return "CodeDontExist";
            if (card.used) return "CodeUsed";
            if (card.game != game) return "Incompatible";
            _giftCards[code] = (card.game, true);
            return "Success";
        }

        string EnablePremium(User user, string code)
        {
            if (code is null || !_premiumCodes.Contains(code)) return "CodeDontExist";
            if (user.Premium) return "AlreadyPremium";
            _premiumCodes.Remove(code);
            user.Premium = true;
            return "Success";
        }

        string InsertScore(User user, JObject json)
        {
            _scores.Add(new Entry { ID = _scores.Count + 1, UserID = user.ID, Pseudo = user.Pseudo, Level = (string)json["Level"], Score = (int)json["Score"], Stars = (int)json["Stars"] });
            return "Successfully inserted !";
        }

        static string Sha256(string text) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }
}
