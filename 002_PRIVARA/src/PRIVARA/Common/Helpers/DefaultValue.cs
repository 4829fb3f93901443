/*
 * Returns an enum type's default value: the value of its DefaultValueAttribute when the type
 * carries one, otherwise the first entry that Enum.GetValues returns.
 */
using System;
using System.ComponentModel;

namespace PRIVARA.Common.Helpers
{
	public class DefaultValue
	{
		public static TEnum Of<TEnum>() where TEnum : struct
		{
			var attributes = (DefaultValueAttribute[]) typeof(TEnum).GetCustomAttributes(typeof(DefaultValueAttribute), false);
			if (attributes != null && attributes.Length > 0) {
				return (TEnum)attributes[0].Value;
			}
			return (TEnum)Enum.GetValues(typeof(TEnum)).GetValue(0);
		}
	}
}
