/*
 * Named pool presets. Each static instance pairs a pool option with a display name and registers
 * itself in m_EPoolTypes under that name, so a preset can be found by name. Each option is built
 * from a pool class, a flag, and numeric and position arguments that are the same across all
 * presets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	[Serializable]
	public class EPoolType
	{
		static public readonly EPoolType DefaultPool;
		static public readonly EPoolType BasicPool;
		static public readonly EPoolType CappedPool;
		static public readonly EPoolType CyclingPool;
		static public readonly EPoolType DebugPool;
		static public readonly EPoolType DefaultPoolDisabled;
		static public readonly EPoolType BasicPoolDisabled;
		static public readonly EPoolType CappedPoolDisabled;
		static public readonly EPoolType CyclingPoolDisabled;
		static public readonly EPoolType DebugPoolDisabled;
		static public readonly Dictionary<string, EPoolType> m_EPoolTypes;

		static EPoolType ()
		{
			// This must come first, because every constructor call below adds to this dictionary.
			m_EPoolTypes = new Dictionary<string, EPoolType>();
			DefaultPool =		new EPoolType("Default Pool",		new BasicPoolOption  (typeof(BasicPool),  true,  10, new Vector3(-1000.0f, -1000.0f, -1000.0f)));
			BasicPool =			new EPoolType("Basic Pool",			new BasicPoolOption  (typeof(BasicPool),  true,  10, new Vector3(-1000.0f, -1000.0f, -1000.0f)));
			CappedPool =		new EPoolType("Capped Pool",		new CappedPoolOption (typeof(CappedPool), true,  10, new Vector3(-1000.0f, -1000.0f, -1000.0f)));
			CyclingPool =		new EPoolType("Cycling Pool",		new CyclingPoolOption(typeof(CyclingPool),true,  10, new Vector3(-1000.0f, -1000.0f, -1000.0f)));
			DebugPool =			new EPoolType("Debug Pool",			new BasicPoolOption  (typeof(DebugPool),  true,  10, new Vector3(-1000.0f, -1000.0f, -1000.0f)));
			// The Disabled variants repeat the presets above with the flag set to false; Default
			// and Basic share identical options.
			DefaultPoolDisabled =	new EPoolType("Default Pool - Instances Disabled",	new BasicPoolOption  (typeof(BasicPool),  false, 10, new Vector3(-1000.0f, -1000.0f, -1000.0f)));
			BasicPoolDisabled =		new EPoolType("Basic Pool - Instances Disabled",	new BasicPoolOption  (typeof(BasicPool),  false, 10, new Vector3(-1000.0f, -1000.0f, -1000.0f)));
			CappedPoolDisabled =	new EPoolType("Capped Pool - Instances Disabled",	new CappedPoolOption (typeof(CappedPool), false, 10, new Vector3(-1000.0f, -1000.0f, -1000.0f)));
			CyclingPoolDisabled =	new EPoolType("Cycling Pool - Instances Disabled",	new CyclingPoolOption(typeof(CyclingPool),false, 10, new Vector3(-1000.0f, -1000.0f, -1000.0f)));
			DebugPoolDisabled =		new EPoolType("Debug Pool - Instances Disabled",	new BasicPoolOption  (typeof(DebugPool),  false, 10, new Vector3(-1000.0f, -1000.0f, -1000.0f)));
		}

		public EPoolType(string aPoolTypeName, IPoolOption aPoolOption)
		{
			this.PoolOption = aPoolOption;
			// Dictionary.Add throws ArgumentException on a repeated name, so each name can be
			// registered only once.
			m_EPoolTypes.Add(aPoolTypeName, this);
		}

		public IPoolOption PoolOption { get; private set; }

	}
}
