// Stand-in for Steamworks.NET's Callback<T> and CallResult<T>: an API call's result is queued and SteamAPI.RunCallbacks
// hands it to the CallResult set on that call; an event of the Steam service (stubs/Services) goes to every Callback<T>
// created for its type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public sealed class Callback<T> where T : struct
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate _func;

        private static readonly List<Callback<T>> _created = new List<Callback<T>>();

        private Callback(DispatchDelegate func)
        {
            _func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            _created.Add(callback);
            return callback;
        }

        internal static void Raise(T param)
        {
            foreach (Callback<T> callback in _created.ToArray())
            {
                callback._func(param);
            }
        }
    }

    public sealed class CallResult<T> where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private readonly APIDispatchDelegate _func;

        private CallResult(APIDispatchDelegate func)
        {
            _func = func;
        }

        public static CallResult<T> Create(APIDispatchDelegate func) => new CallResult<T>(func);

        public void Set(SteamAPICall_t hAPICall) => CallbackDispatcher.Bind(hAPICall, result => _func((T)result, false));
    }

    /// <summary>The finished API calls waiting for RunCallbacks, and the CallResults set on them.</summary>
    internal static class CallbackDispatcher
    {
        private static readonly Dictionary<ulong, object> _results = new Dictionary<ulong, object>();
        private static readonly Dictionary<ulong, Action<object>> _handlers = new Dictionary<ulong, Action<object>>();
        private static ulong _lastCall;

        internal static SteamAPICall_t Complete(object result)
        {
            var call = new SteamAPICall_t { m_SteamAPICall = ++_lastCall };
            _results[call.m_SteamAPICall] = result;
            return call;
        }

        internal static void Bind(SteamAPICall_t call, Action<object> handler) => _handlers[call.m_SteamAPICall] = handler;

        internal static void Run()
        {
            foreach (ulong call in _results.Keys.Where(_handlers.ContainsKey).ToList())
            {
                _results.Remove(call, out object result);
                _handlers.Remove(call, out Action<object> handler);
                handler(result);
            }
        }
    }
}
