using System;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Cheat attribute.use CheatAttribute Category function Name in class of Category.
	/// You can use only valid parameters -> <see cref="System.short"/>, <see cref="System.ushort"/>, <see cref="System.int"/>, <see cref="System.uint"/>,
	/// <see cref="System.long"/>, <see cref="System.ulong"/>, <see cref="System.float"/> and <see cref="System.string"/> or <see cref="System.boolean"/>, supported by the CheatsManager
	/// for validation use only <see cref="System.boolean"/> and not have parameters.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
	public class CheatAttribute : Attribute
	{
		/// <summary>
		/// When true this attribute marks a gate for another cheat: a static bool property with a
		/// getter, or a static bool method with no parameters, that decides whether that cheat is
		/// shown and can fire.
		/// </summary>
		protected bool isValidation;
		protected string category = string.Empty;
		protected string title = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="BelmeZa.CheatAttribute"/> class.
		/// </summary>
		/// <param name="aCategory">A category.</param>
		/// <param name="aTitle">A title.</param>
		/// <param name="aIsValidation">If set to <c>true</c> a is validation.</param>
		public CheatAttribute(string aCategory, string aTitle, bool aIsValidation = false)
		{			
			// Category and Title together are the key that links a validation to its cheat,
			// compared with exact string equality.
			category = aCategory;
			title = aTitle;
			isValidation = aIsValidation;			
		}
		
		/// <summary>
		/// Gets the category.
		/// </summary>
		/// <value>The category.</value>
		public string Category
		{
			get 
			{
				return category;
			}
		}
		
		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <value>The title.</value>
		public string Title
		{
			get 
			{
				return title;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="BelmeZa.CheatAttribute"/> validation.
		/// </summary>
		/// <value><c>true</c> if validation; otherwise, <c>false</c>.</value>
		public bool Validation
		{
			get 
			{
				return isValidation;
			}
		}
	}
}
