using System;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Cheat key code attribute can be set on methode to assign a KeyCode to a cheat.
	/// You can use only valid parameters -> <see cref="System.short"/>, <see cref="System.ushort"/>, <see cref="System.int"/>, <see cref="System.uint"/>,
	/// <see cref="System.long"/>, <see cref="System.ulong"/>, <see cref="System.float"/> and <see cref="System.string"/> or <see cref="System.boolean"/>, supported by the CheatsManager.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
	public class CheatKeyCodeAttribute : CheatAttribute
	{
		/// <summary>
		/// Stays KeyCode.None when the bool constructor is used, so no shortcut is registered.
		/// </summary>
		protected KeyCode keyCode;

		/// <summary>
		/// Initializes a new instance of the <see cref="BelmeZa.CheatKeyCodeAttribute"/> class.
		/// </summary>
		/// <param name="aCategory">A category.</param>
		/// <param name="aTitle">A title.</param>
		/// <param name="aKeyCode">A key code.</param>
		public CheatKeyCodeAttribute(string aCategory, string aTitle, KeyCode aKeyCode) : base(aCategory, aTitle, false)
		{
			// The key is bound only if the method has no parameters; on a duplicate key one of the
			// cheats is dropped from the list.
			keyCode = aKeyCode;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BelmeZa.CheatKeyCodeAttribute"/> class.
		/// </summary>
		/// <param name="aCategory">A category.</param>
		/// <param name="aTitle">A title.</param>
		/// <param name="aIsValidation">For Validation (methode which need to return a boolean)</param>
		public CheatKeyCodeAttribute(string aCategory, string aTitle, bool aIsValidation = false) : base(aCategory, aTitle, aIsValidation)
		{
		}
		
		/// <summary>
		/// Gets the key.
		/// </summary>
		/// <value>The key.</value>
		public KeyCode Key
		{
			get 
			{
				return keyCode;
			}
		}
	}
}
