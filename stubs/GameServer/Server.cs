// Stand-in for the game's web back end: in-memory state and the HTTP routes, served on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server : IDisposable
    {
        public const int MaxFuel = 5;
        static readonly string[] DefaultObjectives = { "Finish the race", "Finish in the top 3", "Finish under 01:30" };

        // State; hold Lock while reading it from another thread.
        public readonly object Lock = new object();
        public readonly List<User> Users;
        public readonly List<Progress> Progress;
        public readonly List<TimeAttackLevel> TimeAttackLevels;
        public readonly List<GemPack> GemPacks;
        public readonly List<RaceSave> RaceSaves = new List<RaceSave>();
        public readonly List<TimeAttackResult> TimeAttackResults = new List<TimeAttackResult>();
        // Paid, not yet used gem purchases: user _id -> gem pack name. Only MarkPaid adds to it.
        public readonly Dictionary<string, string> PaidPayments = new Dictionary<string, string>();

        public int Port { get; }
        HttpListener listener;
        Thread thread;
        int nextId = 1002;

        public Server(int port, string seedPath = null)
        {
            Port = port;
            seedPath = seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath), settings);
            Users = seed.Users;
            Progress = seed.Progress;
            TimeAttackLevels = seed.TimeAttackLevels;
            GemPacks = seed.GemPacks;
            foreach (var level in TimeAttackLevels)
                if (level.ExpiresInHours.HasValue)
                    level.ExpiryTime = Iso(DateTime.UtcNow.AddHours(level.ExpiresInHours.Value));
        }

        public static int GetFreePort()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return port;
        }

        public static string Iso(DateTime utc) => utc.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
            thread?.Join(5000);
            listener = null;
        }

        public void Dispose() => Stop();

        /// <summary>Marks a purchase of a gem pack as paid for a user; the next add-gems call for that user uses it.</summary>
        public void MarkPaid(string userId, string gemPackName)
        {
            lock (Lock)
            {
                var user = FindUser(userId) ?? throw new ArgumentException("Unknown user: " + userId);
                if (!GemPacks.Any(g => g.Name == gemPackName)) throw new ArgumentException("Unknown gem pack: " + gemPackName);
                PaidPayments[user.Id] = gemPackName;
            }
        }

        public User FindUser(string id)
        {
            lock (Lock) return string.IsNullOrEmpty(id) ? null : Users.FirstOrDefault(u => u.Id == id || u.UserId == id);
        }

        void Loop()
        {
            var l = listener;
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                try
                {
                    int code; JObject body;
                    lock (Lock) (code, body) = Handle(ctx.Request);
                    Write(ctx.Response, code, body);
                }
                catch (Exception e)
                {
                    try { Write(ctx.Response, 500, Msg(500, e.Message)); } catch { }
                }
            }
        }

        static void Write(HttpListenerResponse resp, int code, JObject body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            resp.StatusCode = code;
            resp.ContentType = "application/json";
            resp.ContentLength64 = bytes.Length;
            resp.OutputStream.Write(bytes, 0, bytes.Length);
            resp.OutputStream.Close();
        }

        static JObject Msg(int status, string message) => new JObject { ["status"] = status, ["message"] = message };
        static (int, JObject) Error(int status, string message) => (status, Msg(status, message));
        static (int, JObject) Ok(JObject o) => (200, o);

        (int, JObject) Handle(HttpListenerRequest req)
        {
            string path = req.Url.AbsolutePath.TrimEnd('/');
            NameValueCollection form = new NameValueCollection();
            if (req.HasEntityBody)
                using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                    form = HttpUtility.ParseQueryString(reader.ReadToEnd());

            const string pub = "/api/public/v0/", priv = "/api/private/v0/";
            if (path.StartsWith(pub))
            {
                switch (path.Substring(pub.Length))
                {
                    case "signUp": return SignUp(form["email"], form["password"]);
                    case "login": return Login(form["email"], form["password"]);
                    case "get-all-time-attack-level": return TimeAttackLevelList();
                    case "get-all-gems": return GemList();
                }
                return Error(404, "Not found");
            }
            if (!path.StartsWith(priv)) return Error(404, "Not found");

            string auth = req.Headers["Authorization"] ?? "";
            User caller = auth.StartsWith("Bearer ") ? Users.FirstOrDefault(u => u.Token == auth.Substring(7)) : null;
            if (caller == null) return Error(401, "Unauthorized");

            string rest = path.Substring(priv.Length);
            int slash = rest.IndexOf('/');
            string name = slash < 0 ? rest : rest.Substring(0, slash);
            string arg = slash < 0 ? null : Uri.UnescapeDataString(rest.Substring(slash + 1));
            User user = FindUser(arg);

            switch (name)
            {
                case "get-user-profile":
                    if (user == null) return Ok(Msg(404, "User not found"));
                    return Ok(new JObject { ["status"] = 200, ["access_token"] = user.Token, ["data"] = ProfileData(user) });
                case "get-nft-cars": return NftCars(form["wallet_address"]);
                case "update-fuel":
                    if (user == null) return Error(404, "User not found");
                    user.Fuel = MaxFuel;
                    return Ok(new JObject { ["status"] = 200, ["fuel"] = user.Fuel });
                case "deduct-fuel":
                    if (user == null) return Error(404, "User not found");
                    if (user.Fuel <= 0) return Error(400, "Not enough fuel");
                    user.Fuel--;
                    return Ok(new JObject { ["status"] = 200, ["fuel"] = user.Fuel });
                case "save-profile":
                    if (user == null) return Error(404, "User not found");
                    if (string.IsNullOrWhiteSpace(form["username"])) return Error(400, "Username is required");
                    user.Username = form["username"];
                    return Ok(Msg(200, "Profile updated"));
                case "update-user-details":
                    if (user == null) return Error(404, "User not found");
                    user.ImgUrl = form["img_url"] ?? "";
                    return Ok(Msg(200, "User details updated"));
                case "get-player-progress":
                    var progress = Progress.FirstOrDefault(p => p.Id == arg);
                    if (progress == null) return Error(404, "Progress not found");
                    return Ok(new JObject { ["status"] = 200, ["objective"] = JArray.FromObject(progress.Objectives) });
                case "save-race":
                    if (string.IsNullOrEmpty(form["user_id"]) || string.IsNullOrEmpty(form["level"]))
                        return Error(400, "user_id and level are required");
                    RaceSaves.Add(new RaceSave { UserId = form["user_id"], Level = form["level"], Time = form["time"], Rank = form["rank"] });
                    return Ok(Msg(200, "Race saved"));
                case "save-time-attack-level": return SaveTimeAttack(form);
                case "get-leaderboard-time-attack-level": return Leaderboard(arg);
                case "view-my-reward-details": return Rewards(caller);
                case "add-gems": return AddGems(form["user_id"]);
            }
            return Error(404, "Not found");
        }

        (int, JObject) SignUp(string email, string password)
        {
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) return Error(400, "Email and password are required");
            if (Users.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase))) return Error(409, "User already exists");
            int n = nextId++;
            var user = new User
            {
                Id = "u" + n, UserId = "RC-" + n, Username = email.Split('@')[0], Email = email, Password = password,
                Token = "tok-" + Guid.NewGuid().ToString("N"), UserProgressId = "p" + n, Fuel = MaxFuel,
            };
            Users.Add(user);
            Progress.Add(new Progress
            {
                Id = user.UserProgressId,
                Objectives = DefaultObjectives.Select(s => new Objective { ObjectiveString = s }).ToList(),
            });
            return Ok(Msg(200, "User registered successfully"));
        }

        (int, JObject) Login(string email, string password)
        {
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) return Error(400, "Email and password are required");
            var user = Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
            if (user == null || user.Password != password) return Error(401, "Invalid email or password");
            var o = Msg(200, "Login successful");
            o["access_token"] = user.Token;
            o["data"] = ProfileData(user);
            return Ok(o);
        }

        static JObject ProfileData(User u) => new JObject
        {
            ["_id"] = u.Id, ["user_id"] = u.UserId, ["username"] = u.Username,
            ["wallet_address"] = u.WalletAddress, ["has_wallet_address_added"] = u.HasWalletAddressAdded,
            ["has_claimed_free_nft"] = u.HasClaimedFreeNft, ["user_progress_id"] = u.UserProgressId,
            ["img_url"] = u.ImgUrl, ["rewardClaimedAt"] = u.RewardClaimedAt,
            ["player_profile"] = new JObject { ["xp"] = JObject.FromObject(u.Xp) },
            ["currency"] = new JObject { ["coins"] = u.Coins, ["gems"] = u.Gems },
        };

        (int, JObject) TimeAttackLevelList()
        {
            var levels = new JArray(TimeAttackLevels.Select(l => new JObject
            {
                ["_id"] = l.Id, ["name"] = l.Name, ["level_reward"] = l.LevelReward, ["winner"] = l.Winner,
                ["is_reward_in_pol"] = l.IsRewardInPol, ["is_active"] = l.IsActive,
                ["level_number"] = l.LevelNumber, ["expiry_time"] = l.ExpiryTime,
            }));
            return Ok(new JObject { ["status"] = 200, ["message"] = "ok", ["time_attack_data"] = levels });
        }

        (int, JObject) GemList()
        {
            var gems = new JArray(GemPacks.Select(g => new JObject
            {
                ["_id"] = g.Id, ["name"] = g.Name, ["paymentUrl"] = "https://payments.example/" + g.Name,
                ["image_url"] = g.ImageUrl, ["quantity"] = g.Quantity, ["game_currency"] = "gems",
                ["amount"] = g.Amount, ["currency"] = "INR", ["display"] = true,
                ["created_in_unity"] = false, ["needs_update"] = false,
            }));
            return Ok(new JObject { ["status"] = 200, ["success"] = true, ["gems"] = gems });
        }

        (int, JObject) NftCars(string wallet)
        {
            var owner = string.IsNullOrEmpty(wallet) ? null
                : Users.FirstOrDefault(u => string.Equals(u.WalletAddress, wallet, StringComparison.OrdinalIgnoreCase));
            var cars = new JArray((owner?.Cars ?? new List<Car>()).Select(c => new JObject
            {
                ["carName"] = c.CarTitle, ["id"] = c.Id, ["CarName"] = c.CarName, ["nftId"] = c.NftId,
                ["CarLevel"] = c.CarLevel, ["Owned"] = true, ["SelectedCar"] = false,
            }));
            return Ok(new JObject { ["status"] = 200, ["user_owned_cars"] = cars });
        }

        (int, JObject) SaveTimeAttack(NameValueCollection form)
        {
            if (string.IsNullOrEmpty(form["user_id"])
                || !int.TryParse(form["level_number"], NumberStyles.Integer, CultureInfo.InvariantCulture, out int level)
                || !double.TryParse(form["time"], NumberStyles.Float, CultureInfo.InvariantCulture, out double time)
                || double.IsNaN(time) || double.IsInfinity(time))
                return Error(400, "user_id, level_number and time are required");
            TimeAttackResults.Add(new TimeAttackResult { UserId = form["user_id"], LevelNumber = level, Time = time });
            return Ok(Msg(200, "Time saved"));
        }

        (int, JObject) Leaderboard(string levelArg)
        {
            int.TryParse(levelArg, NumberStyles.Integer, CultureInfo.InvariantCulture, out int level);
            var rows = TimeAttackResults
                .Where(r => levelArg != null && r.LevelNumber == level)
                .GroupBy(r => FindUser(r.UserId)?.Id ?? r.UserId)
                .Select(g => new { Id = g.Key, Best = g.Min(r => r.Time) })
                .OrderBy(x => x.Best)
                .Select((x, i) => new JObject
                {
                    ["rank"] = i + 1, ["username"] = FindUser(x.Id)?.Username ?? x.Id, ["best_time"] = x.Best,
                });
            return Ok(new JObject { ["success"] = true, ["data"] = new JArray(rows) });
        }

        static (int, JObject) Rewards(User user)
        {
            var records = new JArray(user.Rewards.Select(r => new JObject
            {
                ["has_reward_claimed_status"] = r.Claimed,
                ["reward_id"] = new JObject
                {
                    ["_id"] = r.Id,
                    ["reward_info"] = new JObject { ["description"] = r.Description },
                    ["rewards"] = new JObject { ["currency"] = new JObject { ["coins"] = r.Coins, ["gems"] = r.Gems } },
                },
            }));
            return Ok(new JObject { ["status"] = 200, ["rewards_claimed_records"] = records });
        }

        (int, JObject) AddGems(string userId)
        {
            var user = FindUser(userId);
            if (user == null || !PaidPayments.TryGetValue(user.Id, out string packName)) return Error(402, "Payment not completed");
            PaidPayments.Remove(user.Id);
            user.Gems += GemPacks.First(g => g.Name == packName).Quantity;
            var o = Msg(200, "Gems added");
            o["gems"] = user.Gems;
            return Ok(o);
        }
    }
}
