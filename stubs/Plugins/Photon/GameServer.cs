// Stand-in for the game's own Photon server application (the server side that PhotonServer,
// PhotonUser and the Photon*Server classes talk to), run in-process: no socket, no canned answers.
// It keeps accounts and their saved properties, lobbies and running games, uploaded ghosts and race
// results, and answers each operation from what it was sent and what it keeps. The codes and
// parameters are the game's protocol:
//   user:    ops 255 log in {0 name, 1 password}, 239 fast log-in {0 name, 1 device id},
//            251 register {0 name, 1 password}, 252 log out, 250 save property {0 key, 1 value};
//            events 255 logged in {0 properties}, 254 log-in refused, 252 registered, 251 refused.
//   lobby:   ops 200 find game {0 difficulty, 1 track, 2 mode}, 201 quick join {0 tracks},
//            202 ready {0 state}, 203 quit lobby, 210 invited game {0 participant ids, 1 track},
//            209 check level {0 participant id}, 211 force start;
//            events 200 players {0 names}, 201 states {0 names, 1 ready}, 202 counter {0 seconds},
//            203 alternative {0 available, 1 tracks}, 204 track {0 track}, 205 game created
//            {0 player id, 1 players, 2 master id}, 206 quit from lobby, 212 level {0 track}.
//   game:    ops 204 exit game, 205 ready to race, 206 instantiate {0 object id, 1 prefab, 2 type},
//            207 remote call {0 object id, 1 function, 2 arguments}, 208 take object {0 object id};
//            events 207 all players ready, 208 instantiated {0 id, 1 prefab, 2 type, 3 owner},
//            209 remote call {0 id, 1 function, 2 arguments}, 210 owner {0 id, 1 owner},
//            211 player left {0 player id, 1 master id}.
//   ghosts:  ops 220 upload {0 track, 1 difficulty, 2 position, 3 time, 4 data},
//            221 download {0 track, 1 difficulty}; event 220 ghosts {0 data[]}.
//   bet:     op 230 names; event 230 names {0 names}.
//   ranking: ops 231 result {0 track, 1 mode, 2 time, 3 kills}, 232 table {0 track, 1 mode,
//            2 weekly}; event 231 table {0 names, 1 times, 2 kills}.
// Its clock is the game's (UnityEngine.Time.realtimeSinceStartup), so runs are repeatable.
// Accounts, ghosts and results are kept in server.json in its own folder (the environment variable
// GAME_SERVER_DATA_PATH, by default the user's local application data folder, GameServer): read
// when it starts, written at each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace PhotonStandIn
{
    public class GameServer
    {
        /// <summary>Seconds a lobby waits for players before its game starts.</summary>
        public float LobbySeconds = 30f;

        /// <summary>Players in one game.</summary>
        public int MaxPlayers = 5;

        /// <summary>Rows of a ranking table.</summary>
        public int RankingRows = 10;

        private const float Week = 7 * 24 * 3600f;

        private static readonly Dictionary<string, GameServer> running = new Dictionary<string, GameServer>();

        private readonly object sync = new object();
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private readonly List<Lobby> lobbies = new List<Lobby>();
        private readonly List<Ghost> ghosts = new List<Ghost>();
        private readonly List<Result> results = new List<Result>();

        static GameServer()
        {
            Reset();
        }

        /// <summary>The server at an address ("host:port"), or null when none runs there.</summary>
        public static GameServer At(string address)
        {
            lock (running)
            {
                GameServer server;
                return running.TryGetValue(Normalize(address), out server) ? server : null;
            }
        }

        /// <summary>Starts a new server at the address with what its folder keeps.</summary>
        public static GameServer Start(string address)
        {
            var server = new GameServer();
            server.Load();
            lock (running)
                running[Normalize(address)] = server;
            return server;
        }

        /// <summary>Stops every server and starts one at localhost:5055 (tests start clean: each points
        /// the folder at a new one).</summary>
        public static void Reset()
        {
            lock (running)
                running.Clear();
            Start("localhost:5055");
        }

        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

        private static string FilePath
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("GAME_SERVER_DATA_PATH");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameServer");
                return Path.Combine(folder, "server.json");
            }
        }

        /// <summary>What the file keeps.</summary>
        private class Kept
        {
            public List<Account> Accounts = new List<Account>();
            public List<Ghost> Ghosts = new List<Ghost>();
            public List<Result> Results = new List<Result>();
        }

        private void Load()
        {
            if (!File.Exists(FilePath))
                return;
            var kept = JsonSerializer.Deserialize<Kept>(File.ReadAllText(FilePath), Json);
            foreach (var a in kept.Accounts)
                accounts[a.Name] = a;
            ghosts.AddRange(kept.Ghosts);
            results.AddRange(kept.Results);
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(new Kept { Accounts = accounts.Values.ToList(), Ghosts = ghosts, Results = results }, Json));
        }

        private static string Normalize(string address)
        {
            var a = (address ?? string.Empty).Trim().ToLowerInvariant();
            return a.StartsWith("127.0.0.1:") ? "localhost" + a.Substring(9) : a;
        }

        /// <summary>Server time in milliseconds.</summary>
        public int Time
        {
            get { return (int)(Now * 1000f); }
        }

        private static float Now
        {
            get { return UnityEngine.Time.realtimeSinceStartup; }
        }

        // ---- connections -----------------------------------------------------------------------

        /// <summary>A connected peer; the server sends it events through the callback.</summary>
        public class Session
        {
            internal Action<byte, Dictionary<byte, object>> send;
            internal Account account;
            internal Lobby lobby;
            internal int playerId;
            internal bool ready;
            internal bool racing;

            internal string Name
            {
                get { return account == null ? string.Empty : account.Name; }
            }
        }

        internal class Account
        {
            public string Name;
            public string Password;
            public string DeviceId;
            public float LastLogin;
            public Dictionary<string, string> Properties = new Dictionary<string, string>();
        }

        internal class Lobby
        {
            public int Mode;
            public int Difficulty;
            public int Track;
            public string[] Invited;
            public float Deadline;
            public int Counter = -1;
            public bool Started;
            public int Master;
            public readonly List<Session> Members = new List<Session>();
        }

        private class Ghost
        {
            public string User;
            public int Track;
            public int Difficulty;
            public int Position;
            public float Time;
            public string Data;
        }

        private class Result
        {
            public string User;
            public int Track;
            public int Mode;
            public float Time;
            public int Kills;
            public float At;
        }

        public Session Join(Action<byte, Dictionary<byte, object>> send)
        {
            return new Session { send = send };
        }

        public void Leave(Session session)
        {
            lock (sync)
            {
                LeaveLobby(session);
                pendingChecks.RemoveAll(c => c.Value == session);
            }
        }

        // ---- operations ------------------------------------------------------------------------

        /// <summary>Carries out one operation; 0 when it was done, -1 when it was refused.</summary>
        public short Handle(Session s, byte code, Dictionary<byte, object> p)
        {
            lock (sync)
            {
                try
                {
                    return Operation(s, code, p) ? (short)0 : (short)-1;
                }
                catch (Exception e)
                {
                    if (e is KeyNotFoundException || e is InvalidCastException)
                        return -2;
                    throw;
                }
            }
        }

        private bool Operation(Session s, byte code, Dictionary<byte, object> p)
        {
            switch (code)
            {
                case 255: return Login(s, (string)p[0], (string)p[1]);
                case 239: return FastLogin(s, (string)p[0], (string)p[1]);
                case 251: return Register(s, (string)p[0], (string)p[1]);
                case 252:
                    LeaveLobby(s);
                    s.account = null;
                    return true;
                case 250:
                    if (s.account == null) return false;
                    s.account.Properties[(string)p[0]] = (string)p[1];
                    Save();
                    return true;
            }
            if (s.account == null)
            {
                if (code == 200 || code == 210) Send(s, 206);
                return false;
            }
            switch (code)
            {
                case 200: return FindGame(s, (int)p[0], (int)p[1], (int)p[2]);
                case 201: return QuickJoin(s, (int[])p[0]);
                case 202: return SetReady(s, (bool)p[0]);
                case 203:
                    if (s.lobby == null || s.lobby.Started) return false;
                    LeaveLobby(s);
                    Send(s, 206);
                    return true;
                case 204:
                    LeaveLobby(s);
                    return true;
                case 205: return ReadyToRace(s);
                case 206: return InGame(s, 208, p[0], p[1], p[2], s.playerId);
                case 207: return InGame(s, 209, p[0], p[1], p[2]);
                case 208: return InGame(s, 210, p[0], s.playerId);
                case 209: return CheckLevel(s, (string)p[0]);
                case 210: return InvitedGame(s, (string[])p[0], (int)p[1]);
                case 211:
                    if (s.lobby == null || s.lobby.Started) return false;
                    StartGame(s.lobby);
                    return true;
                case 220:
                    ghosts.Add(new Ghost { User = s.Name, Track = (int)p[0], Difficulty = (int)p[1], Position = (int)p[2], Time = (float)p[3], Data = (string)p[4] });
                    Save();
                    return true;
                case 221: return Ghosts(s, (int)p[0], (int)p[1]);
                case 230: return BetNames(s);
                case 231:
                    results.Add(new Result { User = s.Name, Track = (int)p[0], Mode = (int)p[1], Time = (float)p[2], Kills = (int)p[3], At = Now });
                    Save();
                    return true;
                case 232: return Ranking(s, (int)p[0], (int)p[1], (bool)p[2]);
            }
            return false;
        }

        private void Send(Session s, byte code, params object[] values)
        {
            var parameters = new Dictionary<byte, object>();
            for (int i = 0; i < values.Length; i++)
                parameters[(byte)i] = values[i];
            s.send(code, parameters);
        }

        // ---- accounts --------------------------------------------------------------------------

        private bool Login(Session s, string name, string password)
        {
            Account account;
            if (name == null || !accounts.TryGetValue(name, out account) || account.Password == null || account.Password != password)
            {
                Send(s, 254);
                return false;
            }
            LogIn(s, account);
            return true;
        }

        /// <summary>A device's account: found by its id, made on its first log-in if the name is free.</summary>
        private bool FastLogin(Session s, string name, string deviceId)
        {
            var account = string.IsNullOrEmpty(deviceId) ? null : accounts.Values.FirstOrDefault(a => a.DeviceId == deviceId);
            if (account == null && !string.IsNullOrEmpty(deviceId) && !string.IsNullOrEmpty(name) && !accounts.ContainsKey(name))
            {
                account = new Account { Name = name, DeviceId = deviceId };
                accounts[name] = account;
            }
            if (account == null)
            {
                Send(s, 254);
                return false;
            }
            LogIn(s, account);
            return true;
        }

        private void LogIn(Session s, Account account)
        {
            LeaveLobby(s);
            s.account = account;
            account.LastLogin = Now;
            Save();
            Send(s, 255, new Dictionary<string, string>(account.Properties));
        }

        private bool Register(Session s, string name, string password)
        {
            if (string.IsNullOrEmpty(name) || name.Trim().Length == 0 || password == null || accounts.ContainsKey(name))
            {
                Send(s, 251);
                return false;
            }
            accounts[name] = new Account { Name = name, Password = password };
            Save();
            Send(s, 252);
            return true;
        }

        // ---- lobbies ---------------------------------------------------------------------------

        private IEnumerable<Lobby> Open(int mode, int difficulty)
        {
            return lobbies.Where(l => !l.Started && l.Invited == null && l.Mode == mode && l.Difficulty == difficulty && l.Members.Count < MaxPlayers);
        }

        private bool FindGame(Session s, int difficulty, int track, int mode)
        {
            LeaveLobby(s);
            var lobby = Open(mode, difficulty).FirstOrDefault(l => l.Track == track);
            if (lobby == null)
            {
                lobby = new Lobby { Mode = mode, Difficulty = difficulty, Track = track, Deadline = Now + LobbySeconds };
                lobbies.Add(lobby);
            }
            Enter(s, lobby);
            return true;
        }

        /// <summary>Moves the player to the fullest other waiting game on one of the given tracks.</summary>
        private bool QuickJoin(Session s, int[] tracks)
        {
            var from = s.lobby;
            if (from == null || from.Started || from.Invited != null)
                return false;
            var to = Open(from.Mode, from.Difficulty)
                .Where(l => l != from && l.Track != from.Track && tracks.Contains(l.Track))
                .OrderByDescending(l => l.Members.Count).FirstOrDefault();
            if (to == null)
                return false;
            LeaveLobby(s);
            Enter(s, to);
            return true;
        }

        private void Enter(Session s, Lobby lobby)
        {
            s.lobby = lobby;
            s.ready = false;
            s.racing = false;
            lobby.Members.Add(s);
            Send(s, 204, lobby.Track);
            if (lobby.Counter >= 0)
                Send(s, 202, lobby.Counter);
            Players(lobby);
            Alternatives(lobby.Mode, lobby.Difficulty);
            if (lobby.Invited != null && lobby.Members.Count >= lobby.Invited.Length)
                StartGame(lobby);
        }

        private void LeaveLobby(Session s)
        {
            var lobby = s.lobby;
            if (lobby == null)
                return;
            int id = s.playerId;
            lobby.Members.Remove(s);
            s.lobby = null;
            s.ready = false;
            s.racing = false;
            if (lobby.Members.Count == 0)
                lobbies.Remove(lobby);
            else if (!lobby.Started)
                Players(lobby);
            else
            {
                if (lobby.Master == id)
                    lobby.Master = lobby.Members[0].playerId;
                foreach (var m in lobby.Members)
                    Send(m, 211, id, lobby.Master);
                AllReady(lobby);
            }
            if (!lobby.Started)
                Alternatives(lobby.Mode, lobby.Difficulty);
        }

        private void Players(Lobby lobby)
        {
            var names = lobby.Members.Select(m => m.Name).ToArray();
            foreach (var m in lobby.Members)
                Send(m, 200, new object[] { names });
            States(lobby);
        }

        private void States(Lobby lobby)
        {
            var names = lobby.Members.Select(m => m.Name).ToArray();
            var states = lobby.Members.Select(m => m.ready).ToArray();
            foreach (var m in lobby.Members)
                Send(m, 201, names, states);
        }

        /// <summary>Tells each waiting player of the same kind which other tracks have a game waiting.</summary>
        private void Alternatives(int mode, int difficulty)
        {
            var open = Open(mode, difficulty).ToList();
            foreach (var lobby in lobbies.Where(l => !l.Started && l.Invited == null && l.Mode == mode && l.Difficulty == difficulty))
            {
                var tracks = open.Where(l => l != lobby && l.Track != lobby.Track).Select(l => l.Track).Distinct().ToArray();
                foreach (var m in lobby.Members)
                    Send(m, 203, tracks.Length > 0, tracks);
            }
        }

        private bool SetReady(Session s, bool ready)
        {
            var lobby = s.lobby;
            if (lobby == null || lobby.Started)
                return false;
            s.ready = ready;
            States(lobby);
            if (lobby.Members.Count >= 2 && lobby.Members.All(m => m.ready))
                StartGame(lobby);
            return true;
        }

        /// <summary>A game for the players of one invitation: each joins the same game, which starts
        /// when all are in (or when one forces it).</summary>
        private bool InvitedGame(Session s, string[] participants, int track)
        {
            if (participants == null || participants.Length == 0)
                return false;
            LeaveLobby(s);
            var key = participants.OrderBy(x => x).ToArray();
            var lobby = lobbies.FirstOrDefault(l => !l.Started && l.Invited != null && l.Invited.SequenceEqual(key));
            if (lobby == null)
            {
                lobby = new Lobby { Mode = -1, Track = track, Invited = key, Deadline = Now + LobbySeconds };
                lobbies.Add(lobby);
                foreach (var waiting in pendingChecks.Where(c => key.Contains(c.Key)).ToList())
                {
                    Send(waiting.Value, 212, track);
                    pendingChecks.Remove(waiting);
                }
            }
            Enter(s, lobby);
            return true;
        }

        private readonly List<KeyValuePair<string, Session>> pendingChecks = new List<KeyValuePair<string, Session>>();

        /// <summary>The track of the invitation game that lists the participant; answered when that
        /// game is made if it isn't yet.</summary>
        private bool CheckLevel(Session s, string participant)
        {
            var lobby = lobbies.FirstOrDefault(l => !l.Started && l.Invited != null && l.Invited.Contains(participant));
            if (lobby == null)
                pendingChecks.Add(new KeyValuePair<string, Session>(participant, s));
            else
                Send(s, 212, lobby.Track);
            return true;
        }

        private void StartGame(Lobby lobby)
        {
            lobby.Started = true;
            lobby.Master = 0;
            for (int i = 0; i < lobby.Members.Count; i++)
            {
                lobby.Members[i].playerId = i;
                lobby.Members[i].racing = false;
            }
            foreach (var m in lobby.Members)
                Send(m, 205, m.playerId, lobby.Members.Count, lobby.Master);
            if (lobby.Invited == null)
                Alternatives(lobby.Mode, lobby.Difficulty);
        }

        /// <summary>The lobby counters: each waiting game counts down its seconds and starts at 0.</summary>
        public void Tick()
        {
            lock (sync)
            {
                foreach (var lobby in lobbies.Where(l => !l.Started).ToList())
                {
                    int counter = Math.Max(0, (int)Math.Ceiling(lobby.Deadline - Now));
                    if (counter != lobby.Counter)
                    {
                        lobby.Counter = counter;
                        foreach (var m in lobby.Members)
                            Send(m, 202, counter);
                    }
                    if (counter == 0)
                        StartGame(lobby);
                }
            }
        }

        // ---- running games ---------------------------------------------------------------------

        /// <summary>Passes a game message to the other players of the sender's game.</summary>
        private bool InGame(Session s, byte code, params object[] values)
        {
            var lobby = s.lobby;
            if (lobby == null || !lobby.Started)
                return false;
            foreach (var m in lobby.Members.Where(m => m != s))
                Send(m, code, values);
            return true;
        }

        private bool ReadyToRace(Session s)
        {
            var lobby = s.lobby;
            if (lobby == null || !lobby.Started)
                return false;
            s.racing = true;
            AllReady(lobby);
            return true;
        }

        private void AllReady(Lobby lobby)
        {
            if (lobby.Members.Count == 0 || !lobby.Members.All(m => m.racing))
                return;
            foreach (var m in lobby.Members)
            {
                m.racing = false;
                Send(m, 207);
            }
        }

        // ---- ghosts, bets, rankings ------------------------------------------------------------

        /// <summary>For each start position, the fastest ghost of other players on the track at that
        /// difficulty; at most one fewer than a game's players, so a place stays for the player.</summary>
        private bool Ghosts(Session s, int track, int difficulty)
        {
            var data = ghosts.Where(g => g.Track == track && g.Difficulty == difficulty && g.User != s.Name)
                .GroupBy(g => g.Position).OrderBy(g => g.Key)
                .Select(g => g.OrderBy(x => x.Time).First().Data)
                .Take(MaxPlayers - 1).ToArray();
            Send(s, 220, new object[] { data });
            return true;
        }

        /// <summary>Names of other players, those who logged in last first.</summary>
        private bool BetNames(Session s)
        {
            var names = accounts.Values.Where(a => a != s.account).OrderByDescending(a => a.LastLogin)
                .Take(MaxPlayers - 1).Select(a => a.Name).ToArray();
            Send(s, 230, new object[] { names });
            return true;
        }

        /// <summary>Each player's best result on the track in that mode (fastest time for races,
        /// most kills for kill matches), of the last week or of all time.</summary>
        private bool Ranking(Session s, int track, int mode, bool weekly)
        {
            var rows = results.Where(r => r.Track == track && r.Mode == mode && (!weekly || Now - r.At <= Week))
                .GroupBy(r => r.User)
                .Select(g => mode == 1 ? g.OrderByDescending(r => r.Kills).First() : g.OrderBy(r => r.Time).First());
            rows = (mode == 1 ? rows.OrderByDescending(r => r.Kills) : rows.OrderBy(r => r.Time)).Take(RankingRows).ToList();
            Send(s, 231, rows.Select(r => r.User).ToArray(), rows.Select(r => r.Time).ToArray(), rows.Select(r => r.Kills).ToArray());
            return true;
        }
    }
}
