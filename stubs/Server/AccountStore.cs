// Stands in for the game server's account storage: users by device id, the tokens it issues with their expiry, player data per user.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.Json;

namespace Server
{
    public class AccountStore
    {
        private readonly object _lock = new object();
        private readonly Dictionary<string, int> _userByDevice = new Dictionary<string, int>();
        private readonly Dictionary<string, (int UserId, string Kind, DateTime Expires)> _tokens = new Dictionary<string, (int, string, DateTime)>();
        private readonly Dictionary<int, JsonElement> _userData = new Dictionary<int, JsonElement>();
        private readonly TimeSpan _sessionLifetime;
        private readonly TimeSpan _refreshLifetime;

        public AccountStore(TimeSpan sessionLifetime, TimeSpan refreshLifetime)
        {
            _sessionLifetime = sessionLifetime;
            _refreshLifetime = refreshLifetime;
        }

        // The same device always maps to the same user; each call issues a one-use login token.
        public (string LoginToken, bool First) Register(string deviceId)
        {
            lock (_lock)
            {
                bool first = !_userByDevice.TryGetValue(deviceId, out int userId);
                if (first)
                {
                    userId = _userByDevice.Count + 1;
                    _userByDevice[deviceId] = userId;
                }
                return (Issue(userId, "login", DateTime.MaxValue), first);
            }
        }

        // Trades a valid login or refresh token (used up by the trade) for a new session and refresh token.
        public (string Session, string Refresh)? Exchange(string token, string kind)
        {
            lock (_lock)
            {
                int userId = Find(token, kind);
                if (userId == 0)
                {
                    return null;
                }
                _tokens.Remove(token);
                DateTime now = DateTime.UtcNow;
                return (Issue(userId, "session", now + _sessionLifetime), Issue(userId, "refresh", now + _refreshLifetime));
            }
        }

        // The user of a live session token, or 0.
        public int FindSession(string token)
        {
            lock (_lock)
            {
                return Find(token, "session");
            }
        }

        public JsonElement? GetData(int userId)
        {
            lock (_lock)
            {
                return _userData.TryGetValue(userId, out JsonElement data) ? data : null;
            }
        }

        public void SetData(int userId, JsonElement data)
        {
            lock (_lock)
            {
                _userData[userId] = data;
            }
        }

        private int Find(string token, string kind)
        {
            if (token == null || !_tokens.TryGetValue(token, out var entry) || entry.Kind != kind)
            {
                return 0;
            }
            if (entry.Expires > DateTime.UtcNow)
            {
                return entry.UserId;
            }
            _tokens.Remove(token);
            return 0;
        }

        private string Issue(int userId, string kind, DateTime expires)
        {
            string token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(24));
            _tokens[token] = (userId, kind, expires);
            return token;
        }
    }
}
