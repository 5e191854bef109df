/*
 * Wraps an enum value for display and resolves its label lazily. The label comes from the
 * DisplayStringAttribute on the matching enum field. Equality compares the wrapped values, so two
 * wrappers of the same member are equal.
 */
using Telbebex.Core.Common;
using Telbebex.Core.Infrastructure;
using System.Reflection;

namespace Telbebex.Core.Helpers
{
	public class EnumElement<TEnumType>
	{
		/// <summary>
		/// Cached label; an empty result is not cached, so the lookup runs again on each read.
		/// </summary>
		private string strName;

		public EnumElement(TEnumType element)
		{ this.Element = element; }

		#region Properties

		public TEnumType Element { get; set; }

		public string Name
		{
			get
			{
				if (string.IsNullOrEmpty(strName))
				{
					strName = this.GetDisplayStringValue();
				}
				return strName;
			}
		}
		#endregion

		#region Methods

		private string GetDisplayStringValue()
		{
			string result = string.Empty;

			// The public static fields of an enum type are its members, one field per named value.
			FieldInfo[] fields = typeof(TEnumType).GetFields(BindingFlags.Static | BindingFlags.Public);
			foreach (FieldInfo field in fields)
			{
				DisplayStringAttribute[] displayStrings = (DisplayStringAttribute[])field.GetCustomAttributes(typeof(DisplayStringAttribute), false);
				if (displayStrings != null)
				{
					// Reading a static field ignores the instance argument, so this compares the
					// member's value with Element to find the matching field.
					if (displayStrings.Length > 0 && field.GetValue(this.Element).Equals(this.Element))
					{
						DisplayStringAttribute displayString = displayStrings[0];

						if (!string.IsNullOrEmpty(displayString.ResourceKey))
						{
							result = Translator.GetString(displayString.ResourceKey);
						}
						// When both are set, a literal Value overrides the translated ResourceKey
						// text, because it is assigned second.
						if (!string.IsNullOrEmpty(displayString.Value))
						{
							result = displayString.Value;
						}
						break;
					}
				}
			}

			return result;
		}
		public override int GetHashCode()
		{
			return 0;
		}
		/// <summary>
		/// Equal only to another wrapper of the same enum type whose Element values are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (obj is EnumElement<TEnumType>)
				return this.Element.Equals((obj as EnumElement<TEnumType>).Element);
			else
				return false;
		}
		#endregion
	}
}
