// Stand-in for the Facebook SDK for Unity (Facebook.Unity): result types and delegates; plain, not the real SDK.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    /// <summary>
    /// The real SDK's login result carries an access token; this one has none.
    /// </summary>
    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IAppInviteResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    // One plain result used for every kind of answer.
    public class StandInResult : ILoginResult, IGraphResult, IAppInviteResult, IShareResult
    {
        public StandInResult(string error, string rawResult, bool cancelled, Dictionary<string, object> resultDictionary, Texture2D texture)
        {
            Error = error;
            RawResult = rawResult;
            Cancelled = cancelled;
            ResultDictionary = resultDictionary ?? new Dictionary<string, object>();
            Texture = texture;
        }

        public string Error { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled { get; private set; }

        public Texture2D Texture { get; private set; }
    }
}
