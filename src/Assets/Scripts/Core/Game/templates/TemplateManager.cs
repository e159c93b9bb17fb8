/*
 * Extends TemplateManager with a lookup that returns the first cached template of a given type.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using System.Collections.Generic;

public static class TemplateManagerExtensions
{
	public static T GetFirstTemplate<T>(this TemplateManager aInstance) where T : Template
	{
		List<T> list = aInstance.TemplateCache.GetByType<T>();

		// Returns element zero of the list from GetByType, or null when that list is empty.
		if (list.Count > 0) return list[0];

		return null;
	}
}
