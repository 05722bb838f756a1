// Stand-in for the GameSparks client's typed requests: each builds its JSON request and Send hands it to the client,
// whose answer comes back as the typed response on a later frame.
using System;
using GameSparks.Core;
using Newtonsoft.Json.Linq;

namespace GameSparks.Api
{
    public abstract class GSTypedRequest<TRequest, TResponse>
        where TRequest : GSTypedRequest<TRequest, TResponse>
        where TResponse : GSTypedResponse
    {
        private readonly GSRequestData _request = new GSRequestData();
        private readonly Func<GSData, TResponse> _createResponse;

        protected GSTypedRequest(string requestClass, Func<GSData, TResponse> createResponse)
        {
            _request.AddString("@class", requestClass);
            _createResponse = createResponse;
        }

        protected TRequest Set(string name, JToken value)
        {
            _request.Set(name, value);
            return (TRequest)this;
        }

        public void Send(Action<TResponse> callback) =>
            GSClient.Send(_request, response => callback?.Invoke(_createResponse(response)));
    }

    /// <summary>A response or message: its JSON, with the backend's errors under "error".</summary>
    public abstract class GSTypedResponse
    {
        protected GSTypedResponse(GSData data)
        {
            Data = data;
        }

        protected GSData Data { get; }

        public bool HasErrors => Errors != null;

        public GSData Errors => Data.GetGSData("error");
    }
}
