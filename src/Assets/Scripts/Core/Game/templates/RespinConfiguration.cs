/*
 * Two Template types with the same shape, RespinConfiguration and RetryConfiguration, each holding
 * one integer cost and printing it. Because they are distinct types, GetByType<T> can look up each
 * one separately.
 */
using UnityEngine;
using System;
using com.garrarel.snowstorm.template;
using FullSerializer;

namespace com.garrarel.slingo.templates
{
	[Serializable]
	public class RespinConfiguration : Template
	{
		public int cost;

		public override string ToString ()
		{
			return "[RespinConfiguration cost=\"" + cost + "\"]";
		}
	}

	[Serializable]
	public class RetryConfiguration : Template
	{
		public int cost;

		public override string ToString ()
		{
			return "[RetryConfiguration cost=\"" + cost + "\"]";
		}
	}
}
