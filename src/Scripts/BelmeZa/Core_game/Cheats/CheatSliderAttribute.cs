using System;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Cheat Slider attribut for set slider value on properties.
	/// You can use only Property of type -> <see cref="System.int"/> or <see cref="System.float"/> get and set.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
	public class CheatSliderAttribute : CheatAttribute
	{
		/// <summary>
		/// Min, max and default are stored exactly as given; nothing here checks that min &lt;=
		/// default &lt;= max.
		/// </summary>
		protected float minSlider;
		protected float maxSlider;
		protected float defaultValue;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BelmeZa.CheatSliderAttribute"/> class.
		/// </summary>
		/// <param name="aCategory">A category.</param>
		/// <param name="aTitle">A title.</param>
		/// <param name="aMinSlider">A min slider.</param>
		/// <param name="aMaxSlider">A max slider.</param>
		public CheatSliderAttribute(string aCategory, string aTitle, float aMinSlider, float aMaxSlider, float aDefaultValue) : base (aCategory, aTitle, false)
		{
			// The validation constructor leaves all three at 0, so a slider attribute used as a
			// gate carries no usable range.
			minSlider = aMinSlider;
			maxSlider = aMaxSlider;
			defaultValue = aDefaultValue;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BelmeZa.CheatSliderAttribute"/> class (validation).
		/// </summary>
		/// <param name="aCategory">A category.</param>
		/// <param name="aTitle">A title.</param>
		/// <param name="aIsValidation">For Validation (methode which need to return a boolean)</param>
		public CheatSliderAttribute(string aCategory, string aTitle, bool aIsValidation = false) : base(aCategory, aTitle, aIsValidation)
		{
		}

		/// <summary>
		/// Gets the min slider.
		/// </summary>
		/// <value>The min slider.</value>
		public float MinSlider
		{
			get 
			{
				return minSlider;
			}
		}
		
		/// <summary>
		/// Gets the max slider.
		/// </summary>
		/// <value>The max slider.</value>
		public float MaxSlider
		{
			get 
			{
				return maxSlider;
			}
		}

		/// <summary>
		/// Gets the default slider value.
		/// </summary>
		/// <value>The default value.</value>
		public float DefaultValue
		{
			get 
			{
				return defaultValue;
			}
		}
	}
}
