/*
 * Builds a LINQ predicate from a list of search filters, where each filter names a property of the
 * record type, a comparison and a value. The public GetExpression turns each filter into one
 * comparison on a shared lambda parameter and joins them all with AndAlso, so a record matches
 * only when every filter holds. The overloads handle one filter and a pair of filters, and the
 * public method combines them for any count. Filter is a plain holder whose Op enum selects the
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Drevo
{    
    /// <summary>
    /// Contains method for building an expressions for LINQ from text entered in search bar.
    /// </summary>
    public static class ExpressionBuilder
    {
        /// <summary>
        /// These are looked up once and reused by every Contains, StartsWith and EndsWith filter;
        /// they are string instance methods, so such filters need a string property and a string
        /// Value.
        /// </summary>
        private static readonly MethodInfo containsMethod = typeof(string).GetMethod("Contains");
        private static readonly MethodInfo startsWithMethod = typeof(string).GetMethod("StartsWith", new Type[] { typeof(string) });
        private static readonly MethodInfo endsWithMethod = typeof(string).GetMethod("EndsWith", new Type[] { typeof(string) });
        
        /// <summary>
        /// Method for building an expressions for LINQ from text entered in search bar
        /// </summary>
        /// <typeparam name="T">A record type of which there is a list</typeparam>
        /// <param name="filters">List of filters</param>
        /// <returns>An expression matching records against all filters</returns>
        public static Expression<Func<T, bool>> GetExpression<T>(IList<Filter> filters)
        {
            // An empty list yields null instead of a lambda, so callers must check the result
            // before using it as a predicate.
            if (filters.Count == 0)
                return null;

            // Every sub-expression uses this one parameter, so the combined body tests a single
            // record passed in as "t".
            ParameterExpression param = Expression.Parameter(typeof(T), "t");
            Expression exp = null;

            if (filters.Count == 1)
                exp = GetExpression<T>(param, filters[0]);
            else if (filters.Count == 2)
                exp = GetExpression<T>(param, filters[0], filters[1]);
            else
            {
                // For three or more filters the list is consumed from the front two at a time, and
                // each pair is ANDed onto the result; this empties the caller's list as a side
                // effect.
                while (filters.Count > 0)
                {
                    var f1 = filters[0];
                    var f2 = filters[1];

                    if (exp == null)
                        exp = GetExpression<T>(param, filters[0], filters[1]);
                    else
                        exp = Expression.AndAlso(exp, GetExpression<T>(param, filters[0], filters[1]));

                    // Removal is by instance rather than by index; if one Filter object is listed
                    // twice, the first occurrence goes, which is the one just used.
                    filters.Remove(f1);
                    filters.Remove(f2);

                    // An odd leftover is ANDed on by itself so the loop never reads filters[1]
                    // from a one-item list; with 5 filters the order is (0,1), then (2,3), then
                    // the fifth alone.
                    if (filters.Count == 1)
                    {
                        exp = Expression.AndAlso(exp, GetExpression<T>(param, filters[0]));
                        filters.RemoveAt(0);
                    }
                }
            }

            return Expression.Lambda<Func<T, bool>>(exp, param);
        }

        /// <summary>
        /// Builds one test: the property is found by name on T and the constant gets the runtime
        /// type of Value. The comparison operators need both types to agree, so an int property
        /// with a long Value throws instead of comparing.
        /// </summary>
        private static Expression GetExpression<T>(ParameterExpression param, Filter filter)
        {
            MemberExpression member = Expression.Property(param, filter.PropertyName);
            ConstantExpression constant = Expression.Constant(filter.Value);

            switch (filter.Operation)
            {
                case Filter.Op.Equals:
                    return Expression.Equal(member, constant);

                case Filter.Op.GreaterThan:
                    return Expression.GreaterThan(member, constant);

                case Filter.Op.GreaterThanOrEqual:
                    return Expression.GreaterThanOrEqual(member, constant);

                case Filter.Op.LessThan:
                    return Expression.LessThan(member, constant);

                case Filter.Op.LessThanOrEqual:
                    return Expression.LessThanOrEqual(member, constant);

                case Filter.Op.Contains:
                    return Expression.Call(member, containsMethod, constant);

                case Filter.Op.StartsWith:
                    return Expression.Call(member, startsWithMethod, constant);

                case Filter.Op.EndsWith:
                    return Expression.Call(member, endsWithMethod, constant);
            }

            // This is reached only for an Op value outside the enum's named members, which gives
            // the caller a null body.
            return null;
        }

        /// <summary>
        /// AndAlso short-circuits, so in the compiled predicate the second filter is not evaluated
        /// for records that fail the first.
        /// </summary>
        private static BinaryExpression GetExpression<T>(ParameterExpression param, Filter filter1, Filter filter2)
        {
            Expression bin1 = GetExpression<T>(param, filter1);
            Expression bin2 = GetExpression<T>(param, filter2);

            return Expression.AndAlso(bin1, bin2);
        }
    }

    /// <summary>
    /// Class of search filter
    /// </summary>
    public class Filter
    {
        /// <summary>
        /// Contains comparison operations
        /// </summary>
        public enum Op
        {
            /// <summary>
            /// The first five members map to expression-tree comparison operators; Contains,
            /// StartsWith and EndsWith map to string method calls.
            /// </summary>
            Equals,
            GreaterThan,
            LessThan,
            GreaterThanOrEqual,
            LessThanOrEqual,
            Contains,
            StartsWith,
            EndsWith
        }

        /// <summary>
        /// Property name
        /// </summary>
        public string PropertyName { get; set; }
        /// <summary>
        /// Search condition
        /// </summary>
        public Op Operation { get; set; }
        /// <summary>
        /// Property value
        /// </summary>
        public object Value { get; set; }
    }
}
