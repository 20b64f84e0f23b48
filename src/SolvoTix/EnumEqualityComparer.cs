/*
 * Compares enum values through a delegate compiled once per TEnum that converts each value to int,
 * so equality and hashing both use that integer without boxing.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace SolvoTix {

	public class EnumEqualityComparer<TEnum> : IEqualityComparer<TEnum> where TEnum : struct {
		static class BoxAvoidance {
			static readonly Func<TEnum, int> wrapper;

			static BoxAvoidance() {
					var parameter = Expression.Parameter(typeof(TEnum), null);
					// ConvertChecked throws OverflowException for values that do not fit in an
					// int.
					wrapper = Expression.Lambda<Func<TEnum, int>>(Expression.ConvertChecked(parameter, typeof(int)), parameter).Compile();
			}

			public static int ToInt(TEnum pEnu) {
				return wrapper(pEnu);
			}

		}

		public bool Equals (TEnum pFirstEnum, TEnum pSecondEnum) {
			return BoxAvoidance.ToInt(pFirstEnum) == BoxAvoidance.ToInt(pSecondEnum);
		}

		public int GetHashCode (TEnum pFirstEnum) {
			// Equal values always yield equal hash codes because both methods use the same
			// integer.
			return BoxAvoidance.ToInt(pFirstEnum);
		}
	}
}
