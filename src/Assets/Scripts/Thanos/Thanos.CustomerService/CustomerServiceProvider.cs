using System.Collections.Generic;
using UnityEngine;
using Thanos.Core;

namespace Thanos.CustomerService
{
	/// <summary>
	/// The customer service of the app: it is told of the player's notable events.
	/// </summary>
	public class CustomerServiceProvider
	{
		private readonly Config mConfig;
		private readonly List<string> mSentEvents = new List<string>();

		protected CustomerServiceProvider(Config aConfig)
		{
			mConfig = aConfig;
		}

		public static CustomerServiceProvider Create(Config aConfig)
		{
			return new CustomerServiceProvider(aConfig);
		}

		/// <summary>
		/// Tells the customer service that this event happened.
		/// </summary>
		public void SendEvent(string aEventName)
		{
			mSentEvents.Add(aEventName);
			Debug.Log("CustomerService :: event '" + aEventName + "'");
		}
	}
}
