using System;
using System.Linq.Expressions;

namespace SolvoTix
{
    /// <summary>
    /// Pretypovani mezi generickymi typy bez boxingu, e.g. an enum id to int:
    /// <c>CastTo&lt;int&gt;.From(pId)</c>.
    /// </summary>
    public static class CastTo<T>
    {
        public static T From<S>(S pValue)
        {
            return Cache<S>.caster(pValue);
        }

        /// <summary>
        /// One compiled conversion per source type, built on first use.
        /// </summary>
        private static class Cache<S>
        {
            public static readonly Func<S, T> caster = Create();

            private static Func<S, T> Create()
            {
                ParameterExpression parameter = Expression.Parameter(typeof(S));
                UnaryExpression conversion = Expression.Convert(parameter, typeof(T));
                return Expression.Lambda<Func<S, T>>(conversion, parameter).Compile();
            }
        }
    }
}
