// Stand-in for the Facebook SDK for Unity's result types (IResult, ILoginResult, IGraphResult, IAppRequestResult) and their implementations.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	internal class ResultBase : IResult
	{
		/// <summary>
		/// Here RawResult is JSON built again from the answer, the error or the cancel flag; in the
		/// SDK it is the raw text the platform returned, which ResultDictionary is parsed from.
		/// </summary>
		internal ResultBase(Dictionary<string, object> answer, string error, bool cancelled)
		{
			Error = error;
			Cancelled = cancelled;
			ResultDictionary = answer;
			if (error != null) RawResult = JsonConvert.SerializeObject(new Dictionary<string, object> { { "error", error } });
			else if (cancelled) RawResult = JsonConvert.SerializeObject(new Dictionary<string, object> { { "cancelled", true } });
			else RawResult = JsonConvert.SerializeObject(answer);
		}

		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }
	}

	internal class LoginResult : ResultBase, ILoginResult
	{
		internal LoginResult(AccessToken token, string error, bool cancelled)
			: base(token == null ? null : new Dictionary<string, object> { { "user_id", token.UserId }, { "access_token", token.TokenString }, { "granted_permissions", new List<object>(token.Permissions) } }, error, cancelled)
		{
			AccessToken = token;
		}

		public AccessToken AccessToken { get; private set; }
	}

	internal class GraphResult : ResultBase, IGraphResult
	{
		internal GraphResult(Dictionary<string, object> answer, string error) : base(answer, error, false) { }
	}

	internal class AppRequestResult : ResultBase, IAppRequestResult
	{
		internal AppRequestResult(Dictionary<string, object> answer, string error, bool cancelled) : base(answer, error, cancelled)
		{
			if (answer == null) return;
			RequestID = (string)answer["request"];
			var to = new List<string>();
			foreach (object id in (List<object>)answer["to"]) to.Add((string)id);
			To = to;
		}

		public string RequestID { get; private set; }
		public IEnumerable<string> To { get; private set; }
	}
}
