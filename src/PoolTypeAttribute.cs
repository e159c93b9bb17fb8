/*
 * Empty Unity property attribute that marks the PoolInfo.PoolType field.
 */
using UnityEngine;

namespace BelmeZa
{
	public class PoolTypeAttribute : PropertyAttribute
	{
	}
}
