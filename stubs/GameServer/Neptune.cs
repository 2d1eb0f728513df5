// Stand-in for the Neptune HTTP client library: requests go to the in-process GameServer instead of
// the network; the answer (a JSON copy, so client and server never share objects) is delivered on a
// later Engine.Step through Engine.OnFrame, never inside the call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace Neptune.Http
{
    public enum ErrorType { UNKNOWN, NOT_FOUND, INVALID_PARAMETER, NOT_ENOUGH_ASSET, FREE_ROULETTE_COOLDOWN, NOT_PAID, QUEST_NOT_CLEARED, QUEST_ALREADY_REWARDED }

    public class RequestDelegateError
    {
        public string message;
        public ErrorType errorType;

        public RequestDelegateError(ErrorType errorType, string message)
        {
            this.errorType = errorType;
            this.message = message;
        }
    }

    /// <summary>Thrown by the server's handlers; the client receives it as a RequestDelegateError.</summary>
    public class ServerException : Exception
    {
        public ErrorType errorType;

        public ServerException(ErrorType errorType, string message) : base(message)
        {
            this.errorType = errorType;
        }
    }

    public class HttpRequest
    {
        public string method;
        public string url;
        public Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>Path part of the url, e.g. "/quest/clear".</summary>
        public string Path
        {
            get { return new Uri(this.url).AbsolutePath; }
        }

        public T Get<T>(string name)
        {
            object v;
            if (!this.parameters.TryGetValue(name, out v))
            {
                throw new ServerException(ErrorType.INVALID_PARAMETER, "missing parameter " + name);
            }
            return (T)v;
        }

        /// <summary>Sends to the server; the answer arrives as a copy of type resultType (the answer's own type when null).</summary>
        public void Send(Type resultType, Action<RequestDelegateError, object> callback)
        {
            RequestDelegateError err = null;
            object answer = null;
            try
            {
                object raw = GameServer.Handle(this);
                answer = raw == null ? null : JsonSerializer.Deserialize(JsonSerializer.Serialize(raw, raw.GetType(), Json), resultType ?? raw.GetType(), Json);
            }
            catch (ServerException e)
            {
                err = new RequestDelegateError(e.errorType, e.Message);
            }
            Transport.Later(() => callback(err, answer));
        }

        /// <summary>Public fields only (properties are computed on the client), enums by name.</summary>
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() },
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    ti =>
                    {
                        if (ti.Kind != JsonTypeInfoKind.Object) return;
                        for (int i = ti.Properties.Count - 1; i >= 0; i--)
                            if (ti.Properties[i].AttributeProvider is PropertyInfo) ti.Properties.RemoveAt(i);
                    }
                }
            }
        };
    }

    public class HttpRequest<T> : HttpRequest
    {
    }

    public static class HttpRequestFactory
    {
        public static R Param<R>(this R req, string name, object value) where R : HttpRequest
        {
            req.parameters[name] = value;
            return req;
        }

        public static HttpRequest Get(string url)
        {
            return new HttpRequest { method = "GET", url = url };
        }

        public static HttpRequest<T> Get<T>(string url)
        {
            return new HttpRequest<T> { method = "GET", url = url };
        }

        public static HttpRequest<T> Post<T>(string url)
        {
            return new HttpRequest<T> { method = "POST", url = url };
        }
    }

    /// <summary>Answers wait here for the next frame, as they would for the network.</summary>
    public static class Transport
    {
        internal static List<Action> pending = new List<Action>();

        static Transport()
        {
            Engine.OnFrame += dt =>
            {
                List<Action> due = pending;
                pending = new List<Action>();
                foreach (Action a in due) a();
            };
        }

        public static void Later(Action answer)
        {
            pending.Add(answer);
        }

        /// <summary>Drops answers not yet delivered (GameServer.Reset calls it).</summary>
        public static void Clear()
        {
            pending.Clear();
        }
    }
}
