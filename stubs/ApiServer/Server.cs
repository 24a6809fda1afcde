// Small working replacement of the backend API and the feature service, on loopback, for running and
// testing the clients. It answers the calls of the tray's and Core's NetClient: in-memory devices (vids),
// accounts, tokens, ledger, coupons and terms; real rules.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public class Server : IDisposable
    {
        private const decimal CreditsPerUsdCent = 10m;    // 1000 credits = $1
        private const decimal RegistrationCredits = 100m; // granted to a new device
        private const long PingTraffic = 1048576;         // bytes of gathering counted for each ping
        private const decimal PingCredits = 1m;
        private const int StreamingWindow = 300;          // seconds a ping keeps a streaming device active
        private const int MaxDevices = 5;                 // distinct machines (x-uid) per account
        private const int MinPasswordLength = 8;
        private const decimal MinPayout = 5000m;
        private const int HistoryDays = 30;
        private string TosVersion = "3";                  // the current terms; PublishTerms brings out a newer version
        private string TosText = "Terms of Service, version 3.\n\nBy sharing your unused bandwidth you agree to the use of your connection by the service, as described in these terms.";

        private class ApiError : Exception
        {
            public readonly int Status;
            public readonly string Title;
            public ApiError(int status, string title, string details) : base(details) { Status = status; Title = title; }
        }

        private class Tos { public string Version; public DateTime? First; public string Action; }
        private class Vid { public string Id, Uid; public JObject Platform; public User User; public bool StreamingEnabled; public DateTime? LastPing; public Tos Tos = new Tos(); }
        private class User { public string Id, Email, Password, OauthKey, Ip; public DateTime Created; public Tos Tos = new Tos(); public List<string> ResetTokens = new List<string>(); }
        private class Entry { public DateTime Time; public Vid Vid; public User User; public bool Bonus; public decimal Credits; public long Traffic, Seconds; }
        private class Coupon { public string Code, Type, Description; public DateTime Expires; }
        private class Request { public string Method, Ip, Body; public string[] Path; public NameValueCollection Query, Headers; public JObject Json; }

        private readonly object _lock = new object();
        private readonly HttpListener _listener = new HttpListener();
        private readonly int _networkLimit;
        private readonly HashSet<string> _badIps;
        private readonly HashSet<string> _sydevik;
        private readonly List<Coupon> _coupons;
        private readonly string _features;
        private readonly Dictionary<string, Vid> _vids = new Dictionary<string, Vid>();
        private readonly List<User> _users = new List<User>();
        private readonly Dictionary<string, User> _tokens = new Dictionary<string, User>();
        private readonly List<Entry> _ledger = new List<Entry>();
        private readonly Dictionary<string, HashSet<string>> _networks = new Dictionary<string, HashSet<string>>();
        private readonly Random _random = new Random();

        public string BaseUri { get; }

        public void PublishTerms(string version, string text)
        {
            lock (_lock) { TosVersion = version; TosText = text; }
        }

        /// <summary>port 0 picks a free port; networkLimit 0 or less means no limit of devices per address;
        /// accounts whose e-mail is in sydevik earn through Sydevik (jt_toggle false), the others through Branerex.</summary>
        public Server(int port, int networkLimit, IEnumerable<string> badIps, IEnumerable<string> sydevik = null)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUri = $"http://127.0.0.1:{port}/";
            _networkLimit = networkLimit;
            _badIps = new HashSet<string>(badIps ?? Enumerable.Empty<string>());
            _sydevik = new HashSet<string>(sydevik ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            _coupons = JArray.Parse(File.ReadAllText(Path.Combine(dir, "coupons.json"))).Select(c => new Coupon
            {
                Code = (string)c["code"],
                Type = (string)c["type"],
                Description = (string)c["description"],
                Expires = DateTime.ParseExact((string)c["expires"], "yyyy-MM-dd", null)
            }).ToList();
            _features = File.ReadAllText(Path.Combine(dir, "features.json")).Replace("{port}", port.ToString());
            _listener.Prefixes.Add(BaseUri);
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await _listener.GetContextAsync().ConfigureAwait(false); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Serve(context));
                }
            });
        }

        public void Dispose()
        {
            if (_listener.IsListening)
                _listener.Stop();
            _listener.Close();
        }

        private void Serve(HttpListenerContext context)
        {
            int status;
            object body;
            var request = context.Request;
            try
            {
                var r = new Request
                {
                    Method = request.HttpMethod,
                    Ip = request.RemoteEndPoint.Address.ToString(),
                    Path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray(),
                    Query = request.QueryString,
                    Headers = request.Headers
                };
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    r.Body = reader.ReadToEnd();
                if (r.Body.Trim().Length > 0)
                {
                    try { r.Json = JObject.Parse(r.Body); }
                    catch (JsonException) { throw new ApiError(400, "invalid_request", "The body is not a JSON object."); }
                }
                lock (_lock)
                    (status, body) = Route(r);
            }
            catch (ApiError e)
            {
                (status, body) = (e.Status, new { type = e.Status, title = e.Title, details = e.Message });
            }
            catch (Exception e)
            {
                (status, body) = (500, new { type = 500, title = "internal_error", details = e.Message });
            }
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {request.HttpMethod} {request.Url.PathAndQuery} -> {status}");
            try
            {
                var response = context.Response;
                response.StatusCode = status;
                var bytes = body == null ? new byte[0] : Encoding.UTF8.GetBytes(body as string ?? JsonConvert.SerializeObject(body));
                if (bytes.Length > 0)
                    response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("Write failed: " + e.Message);
            }
        }

        private (int, object) Route(Request r)
        {
            var p = r.Path;
            if (p.Length == 3 && p[0] == "api" && p[1] == "features" && r.Method == "GET")
                return (200, _features);
            if (p.Length < 3 || p[0] != "api" || p[1] != "v1")
                throw NotFound();
            // the id in vids/{vid} and coupons/{code} becomes "*" in the route
            var parts = p.Skip(2).ToArray();
            var id = parts.Length > 1 && (parts[0] == "vids" || parts[0] == "coupons") ? parts[1] : null;
            if (id != null)
                parts[1] = "*";
            switch (r.Method + " " + string.Join("/", parts))
            {
                case "GET coupons/*": return Ok(CheckCoupon(id));
                case "POST ping": return Ping(r);
                case "POST vids": return Ok(RegisterVid(r));
                case "POST users": return Ok(SignUp(r));
                case "POST users/tokens": return Ok(LogIn(r));
                case "POST users/tokens/facebook": return Ok(LogInOauth(r, "facebook"));
                case "POST users/tokens/google": return Ok(LogInOauth(r, "google"));
                case "POST users/password_reset_tokens": return RequestReset(r);
                case "PUT users/passwords": return ChangePassword(r);
                case "GET users/me": return Ok(Me(r));
                case "GET users/balances": return Ok(UserBalances(r));
                case "GET earnings/jt": return Ok(Earnings(r));
                case "GET dashboards/total_traffic": return Traffic(r, Bearer(r, true), null);
                case "GET vids/*/balances/realtime": return Ok(VidBalance(VidOf(r, id), true));
                case "GET vids/*/balances/total": return Ok(VidBalance(VidOf(r, id), false));
                case "GET vids/*/earnings/stats": var owner = VidOf(r, id); return Ok(History(_ledger.Where(e => e.Vid == owner)));
                case "GET vids/*/settings": return Ok(new { streaming_enabled = VidOf(r, id).StreamingEnabled });
                case "PATCH vids/*/settings": return Ok(PatchSettings(r, VidOf(r, id)));
                case "GET vids/*/statuses": return Ok(new { streaming = Streaming(VidOf(r, id)) });
                case "GET vids/*/tos": return Ok(TosStatus(VidOf(r, id)));
                case "POST vids/*/tos/actions": return TosAction(r, VidOf(r, id));
                case "GET vids/*/tos/text": VidOf(r, id); return Ok(new { text = TosText, tos_version = TosVersion });
                case "GET vids/*/total_traffic": return Traffic(r, null, VidOf(r, id));
                default: throw NotFound();
            }
        }

        // ---- devices

        private object RegisterVid(Request r)
        {
            var (uid, platform) = Identify(r);
            var vid = new Vid { Id = NewId(), Uid = uid, Platform = platform };
            _vids[vid.Id] = vid;
            _ledger.Add(new Entry { Time = DateTime.UtcNow, Vid = vid, Credits = RegistrationCredits });
            return new { vid = vid.Id };
        }

        private object PatchSettings(Request r, Vid vid)
        {
            var enabled = r.Json?["streaming_enabled"];
            if (enabled == null || enabled.Type != JTokenType.Boolean)
                throw new ApiError(422, "invalid_request", "streaming_enabled must be true or false.");
            vid.StreamingEnabled = (bool)enabled;
            return new { streaming_enabled = vid.StreamingEnabled };
        }

        // A device may stream when it belongs to an account, has streaming enabled and pinged lately.
        private static bool Streaming(Vid vid) =>
            vid.User != null && vid.StreamingEnabled && vid.LastPing.HasValue && (DateTime.UtcNow - vid.LastPing.Value).TotalSeconds <= StreamingWindow;

        private (int, object) Ping(Request r)
        {
            var vid = VidOf(r, Field(r, "vid", "vid_must_not_be_blank"));
            if (_badIps.Contains(r.Ip))
                throw new ApiError(403, "bad_ip", "This network address can not be used.");
            if (_networkLimit > 0)
            {
                if (!_networks.TryGetValue(r.Ip, out var devices))
                    _networks[r.Ip] = devices = new HashSet<string>();
                if (!devices.Contains(vid.Id) && devices.Count >= _networkLimit)
                    throw new ApiError(403, "network_overused", $"More than {_networkLimit} devices use this network.");
                devices.Add(vid.Id);
            }
            var now = DateTime.UtcNow;
            if (Streaming(vid))
            {
                var seconds = (long)(now - vid.LastPing.Value).TotalSeconds;
                _ledger.Add(new Entry { Time = now, Vid = vid, User = vid.User, Seconds = seconds, Credits = Math.Round(seconds / 60m, 2) });
            }
            _ledger.Add(new Entry { Time = now, Vid = vid, User = vid.User, Traffic = PingTraffic, Credits = PingCredits });
            vid.LastPing = now;
            return (200, new { streaming_eligible = vid.User != null });
        }

        // ---- terms

        private static Tos TosOf(Vid vid) => vid.User?.Tos ?? vid.Tos;

        private object TosStatus(Vid vid)
        {
            var tos = TosOf(vid);
            var status = tos.Version == TosVersion ? "accepted" : tos.Version != null ? "outdated" : tos.Action == "skipped" ? "skipped" : "pending";
            return new { version = TosVersion, status, first_terms_accepted_at = tos.First?.ToString("yyyy-MM-ddTHH:mm:ssZ") };
        }

        private (int, object) TosAction(Request r, Vid vid)
        {
            if (Field(r, "tos_version", "invalid_tos_version") != TosVersion)
                throw new ApiError(422, "invalid_tos_version", $"The current terms version is {TosVersion}.");
            var action = Field(r, "action", "invalid_action");
            var tos = TosOf(vid);
            if (action == "accepted")
            {
                tos.Version = TosVersion;
                tos.First = tos.First ?? DateTime.UtcNow;
            }
            else if (action != "skipped")
                throw new ApiError(422, "invalid_action", "action must be accepted or skipped.");
            tos.Action = action;
            return (201, Envelope(TosStatus(vid)));
        }

        // ---- accounts

        private object SignUp(Request r)
        {
            var (uid, _) = Identify(r);
            var email = Field(r, "email", "not_valid_email").Trim();
            var password = Field(r, "password", "not_valid_password");
            if (email.IndexOf('@') <= 0 || email.IndexOf('@') == email.Length - 1)
                throw new ApiError(422, "not_valid_email", "The e-mail address is not valid.");
            if (password.Length < MinPasswordLength)
                throw new ApiError(422, "not_valid_password", $"The password needs at least {MinPasswordLength} characters.");
            if (_users.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
                throw new ApiError(409, "email_already_used", "An account with this e-mail address exists.");
            return Create(r, email, password, null);
        }

        private object LogIn(Request r)
        {
            Identify(r);
            var email = Field(r, "email", "not_valid_login_credentials").Trim();
            var password = Field(r, "password", "not_valid_login_credentials");
            var user = _users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
            if (user == null || user.Password != password)
                throw new ApiError(401, "not_valid_login_credentials", "The e-mail address or the password is wrong.");
            return Issue(r, user);
        }

        // The provider's token is taken as proof of the identity it names (user_id, else the token itself).
        private object LogInOauth(Request r, string provider)
        {
            Identify(r);
            var token = Field(r, "access_token", "not_valid_login_credentials");
            var subject = (string)r.Json["user_id"];
            var key = provider + ":" + (string.IsNullOrEmpty(subject) ? token : subject);
            var user = _users.FirstOrDefault(u => u.OauthKey == key);
            return user != null ? Issue(r, user) : Create(r, $"{(string.IsNullOrEmpty(subject) ? NewId() : subject)}@{provider}.invalid", null, key);
        }

        private object Create(Request r, string email, string password, string oauthKey)
        {
            if (r.Json["accepted_terms"]?.Type != JTokenType.Boolean || !(bool)r.Json["accepted_terms"])
                throw new ApiError(422, "terms_not_accepted", "The terms must be accepted.");
            var code = (string)r.Json["coupon"];
            var coupon = string.IsNullOrEmpty(code) ? null : FindCoupon(code);
            if (coupon != null && coupon.Expires < DateTime.UtcNow.Date)
                throw new ApiError(422, "coupon_expired", $"The coupon {coupon.Code} has expired.");
            var vid = OptionalVid(r);
            var user = new User { Id = NewId(), Email = email, Password = password, OauthKey = oauthKey, Ip = r.Ip, Created = DateTime.UtcNow };
            user.Tos = new Tos { Version = TosVersion, First = user.Created, Action = "accepted" };
            if (vid != null)
                Bind(vid, user);
            _users.Add(user);
            if (coupon != null)
                _ledger.Add(new Entry { Time = user.Created, User = user, Bonus = true, Credits = Bonus(coupon.Type) });
            return NewToken(user);
        }

        private object Issue(Request r, User user)
        {
            var vid = OptionalVid(r);
            if (vid != null)
                Bind(vid, user);
            return NewToken(user);
        }

        private void Bind(Vid vid, User user)
        {
            var machines = _vids.Values.Where(v => v.User == user).Select(v => v.Uid).Distinct().ToList();
            if (!machines.Contains(vid.Uid) && machines.Count >= MaxDevices)
                throw new ApiError(403, "user_device_limit_exceeded", $"An account can be used on at most {MaxDevices} devices.");
            if (user.Tos.Version == null && vid.Tos.Version != null)
                user.Tos = vid.Tos;
            vid.User = user;
        }

        private object NewToken(User user)
        {
            var token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            _tokens[token] = user;
            return new { access_token = token };
        }

        private (int, object) RequestReset(Request r)
        {
            var email = Field(r, "email", "not_valid_email").Trim();
            var user = _users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
            if (user == null)
                throw new ApiError(404, "resource_not_found", "No account has this e-mail address.");
            var token = NewId();
            user.ResetTokens.Add(token);
            Console.WriteLine($"Password reset token for {user.Email}: {token}");
            return (201, null);
        }

        private (int, object) ChangePassword(Request r)
        {
            var user = Bearer(r, true);
            var current = Field(r, "current_password", "not_valid_current_password");
            var next = Field(r, "new_password", "not_valid_password");
            if (user.Password == null || user.Password != current)
                throw new ApiError(422, "not_valid_current_password", "The current password is wrong.");
            if (next.Length < MinPasswordLength)
                throw new ApiError(422, "not_valid_password", $"The password needs at least {MinPasswordLength} characters.");
            user.Password = next;
            return (204, null);
        }

        private object Me(Request r)
        {
            var user = Bearer(r, true);
            return new
            {
                id = user.Id,
                email = user.Email,
                status = "active",
                total_devices = _vids.Values.Where(v => v.User == user).Select(v => v.Uid).Distinct().Count(),
                email_confirmed = false,
                referral_code = user.Id.Substring(0, 8).ToUpperInvariant(),
                created_at = user.Created,
                registration_ip = user.Ip,
                jt_toggle = !_sydevik.Contains(user.Email)
            };
        }

        // ---- balances, traffic, history

        private static object Balance(decimal credits) => new { credits, usd_cents = (long)Math.Floor(credits / CreditsPerUsdCent) };

        private object VidBalance(Vid vid, bool today) =>
            new { balance = Balance(_ledger.Where(e => e.Vid == vid && (!today || e.Time.Date == DateTime.UtcNow.Date)).Sum(e => e.Credits)) };

        private object UserBalances(Request r)
        {
            var user = Bearer(r, true);
            var entries = _ledger.Where(e => e.User == user).ToList();
            return new
            {
                realtime = Balance(entries.Where(e => e.Time.Date == DateTime.UtcNow.Date).Sum(e => e.Credits)),
                payout = Balance(entries.Sum(e => e.Credits)),
                min_payout = Balance(MinPayout)
            };
        }

        private object Earnings(Request r)
        {
            var user = Bearer(r, true);
            var total = _ledger.Where(e => e.User == user).Sum(e => e.Credits);
            var bonus = _ledger.Where(e => e.User == user && e.Bonus).Sum(e => e.Credits);
            return new
            {
                total_credits = total,
                bonus_credits = bonus,
                total_usd_cents = (long)Math.Floor(total / CreditsPerUsdCent),
                bonus_usd_cents = (long)Math.Floor(bonus / CreditsPerUsdCent)
            };
        }

        private (int, object) Traffic(Request r, User user, Vid vid)
        {
            if (!DateTime.TryParseExact(r.Query["date_from"], "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var from) ||
                !DateTime.TryParseExact(r.Query["date_to"], "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var to) || from > to)
                throw new ApiError(400, "invalid_date_range", "date_from and date_to must be yyyy-MM-dd dates, in order.");
            var entries = _ledger.Where(e => (vid != null ? e.Vid == vid : e.User == user) && e.Time.Date >= from && e.Time.Date <= to).ToList();
            var meta = new
            {
                pagination = new { total_items = 1, total_pages = 1, items_per_page = 1, current_page = 1 },
                ordering = new { ordered_by = "date", order_direction = "asc" }
            };
            return (200, new { meta, data = new { total_traffic = entries.Sum(e => e.Traffic), total_streaming_seconds = entries.Sum(e => e.Seconds) } });
        }

        // One entry a day, oldest first, ending today.
        private static object History(IEnumerable<Entry> entries)
        {
            var list = entries.ToList();
            var result = new JObject();
            for (var day = DateTime.UtcNow.Date.AddDays(1 - HistoryDays); day <= DateTime.UtcNow.Date; day = day.AddDays(1))
            {
                var d = list.Where(e => e.Time.Date == day).ToList();
                result[day.ToString("yyyy-MM-dd")] = JObject.FromObject(new
                {
                    gathering = new { credits = d.Where(e => e.Seconds == 0).Sum(e => e.Credits), traffic = d.Sum(e => e.Traffic) },
                    content_delivery = new { credits = d.Where(e => e.Seconds > 0).Sum(e => e.Credits), time = d.Sum(e => e.Seconds) }
                });
            }
            return result;
        }

        // ---- coupons

        private Coupon FindCoupon(string code) =>
            _coupons.FirstOrDefault(c => string.Equals(c.Code, code.Trim(), StringComparison.OrdinalIgnoreCase))
            ?? throw new ApiError(404, "resource_not_found", $"The coupon {code} does not exist.");

        private object CheckCoupon(string code)
        {
            var coupon = FindCoupon(code);
            return new { type = coupon.Type, expired = coupon.Expires < DateTime.UtcNow.Date, description = coupon.Description, coupon_code = coupon.Code };
        }

        // bonus_amount_N is N dollars, bonus_amount_N_pound N pounds (1300 credits a pound); other types give none.
        private static decimal Bonus(string type)
        {
            var m = System.Text.RegularExpressions.Regex.Match(type ?? "", @"^bonus_amount_(\d+)(_pound)?$");
            return !m.Success ? 0m : int.Parse(m.Groups[1].Value) * (m.Groups[2].Success ? 1300m : 1000m);
        }

        // ---- request helpers

        private static (int, object) Ok(object data) => (200, Envelope(data));

        private static object Envelope(object data) => new { meta = new { }, data };

        private static ApiError NotFound() => new ApiError(404, "resource_not_found", "No such resource.");

        private string NewId()
        {
            var bytes = new byte[16];
            _random.NextBytes(bytes);
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        private static string Field(Request r, string name, string title)
        {
            var value = r.Json?[name];
            if (value == null || value.Type != JTokenType.String || ((string)value).Length == 0)
                throw new ApiError(422, title, $"{name} is required.");
            return (string)value;
        }

        private static (string, JObject) Identify(Request r)
        {
            var uid = r.Headers["x-uid"];
            try
            {
                if (string.IsNullOrEmpty(uid))
                    throw new FormatException();
                return (uid, JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(r.Headers["x-platform"] ?? ""))));
            }
            catch (Exception e) when (e is FormatException || e is JsonException)
            {
                throw new ApiError(400, "invalid_device_identity", "x-uid and a Base64 JSON x-platform are required.");
            }
        }

        // The account of the bearer token; a missing or unknown token counts as expired.
        private User Bearer(Request r, bool required)
        {
            var header = r.Headers["Authorization"] ?? "";
            var token = header.StartsWith("Bearer ") ? header.Substring(7).Trim() : "";
            if (token.Length == 0 && !required)
                return null;
            if (!_tokens.TryGetValue(token, out var user))
                throw new ApiError(401, "access_token_expired", "The access token is missing or expired.");
            return user;
        }

        // A vid of an account needs that account's token; a vid of no account needs none.
        private Vid VidOf(Request r, string id)
        {
            if (!_vids.TryGetValue(id, out var vid))
                throw new ApiError(404, "not_valid_vid", $"The vid {id} does not exist.");
            var user = Bearer(r, vid.User != null);
            if (vid.User != null && user != vid.User)
                throw new ApiError(403, "not_valid_vid", "The vid belongs to another account.");
            return vid;
        }

        private Vid OptionalVid(Request r)
        {
            var id = (string)r.Json["vid"];
            if (string.IsNullOrEmpty(id))
                return null;
            return _vids.TryGetValue(id, out var vid) ? vid : throw new ApiError(404, "not_valid_vid", $"The vid {id} does not exist.");
        }
    }
}
