/*
 * Builds LINQ expression-tree predicates that compare entity properties, named by string and
 * looked up by reflection at run time, for equality with given values. Each public builder makes
 * one `parameter.Property == constant` lambda per property. It then folds each lambda onto a
 * constant-true seed with AndAlso, or a constant-false seed with OrElse, through the private
 * combiners. The result is an Expression<Func<T, bool>> that callers can compile or hand to a
 * query provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Reflection;


namespace VelraTra
{
    public static class PredicateBuilder
    {
        /// <summary>
        /// Seed for AND chains: true &amp;&amp; x equals x, so an empty dictionary yields a
        /// predicate that matches every entity.
        /// </summary>
        private static Expression<Func<T, bool>> True<T>() { return f => true; }
        /// <summary>
        /// Seed for OR chains: false || x equals x, so an empty dictionary yields a predicate that
        /// matches nothing.
        /// </summary>
        private static Expression<Func<T, bool>> False<T>() { return f => false; }

        private static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expr1, Expression<Func<T, bool>> expr2)
        {
            // Rather than rewriting expr2's body, expr2 is wrapped in an invocation fed with
            // expr1's parameters, so both halves work on the same lambda parameter in the combined
            // tree.
            var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>(Expression.OrElse(expr1.Body, invokedExpr), expr1.Parameters);
        }

        /// <summary>
        /// Same as Or but joins with AndAlso, which short-circuits: the invoked right side is
        /// evaluated only when the left is true.
        /// </summary>
        private static Expression<Func<T, bool>> And<T>(Expression<Func<T, bool>> expr1,
                                                Expression<Func<T, bool>> expr2)
        {
            var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(expr1.Body, invokedExpr), expr1.Parameters);
        }

        public static Expression<Func<T, bool>> And<T>(string propertyName, object propertyValue)
        {
            Type type = typeof(T);
            var parameter = Expression.Parameter(typeof(T), "and");
            PropertyInfo propertyInfo = type.GetProperty(propertyName);
            // Expression.Property throws ArgumentException here if T has no such property, before
            // propertyInfo is used below.
            Expression left = Expression.Property(parameter, propertyName);
            Type t = propertyInfo.PropertyType;
            // Null for an int property becomes 0, since a constant of a non-nullable type cannot
            // hold null; e.g. And<T>("Count", null) tests Count == 0. Null for any other
            // non-nullable value type still throws in Expression.Constant, while nullable
            // properties keep the null.
            if (t == typeof(int) && propertyValue == null)
                propertyValue = 0;
            // Typing the constant to the property type lets Equal compare like with like; a value
            // of another type, such as a long for an int property, makes Expression.Constant throw
            // ArgumentException.
            Expression right = Expression.Constant(propertyValue, propertyInfo.PropertyType);
            Expression body = Expression.Equal(left, right);
            Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, new ParameterExpression[] { parameter });
            Expression<Func<T, bool>> AndPredicate = True<T>();
            // The result is x => true && Invoke(and => and.P == v, x).
            AndPredicate = And(AndPredicate, predicate);
            return AndPredicate;
        }

        public static Expression<Func<T, bool>> And<T>(Dictionary<string, object> dicProperty)
        {
            Type type = typeof(T);
            // One parameter is shared by all entries, so every comparison tests the same entity.
            var parameter = Expression.Parameter(typeof(T), "entity");
            Expression left = null;
            Expression right = null;
            Expression body = null;
            Expression<Func<T, bool>> AndPredicate = True<T>();
            foreach (var kv in dicProperty)
            {
                string propertyName = kv.Key;
                object propertyValue = kv.Value;
                PropertyInfo propertyInfo = type.GetProperty(propertyName);
                left = Expression.Property(parameter, propertyName);
                Type t = propertyInfo.PropertyType;
                if (t == typeof(int) && propertyValue == null)
                    propertyValue = 0;
                right = Expression.Constant(propertyValue, propertyInfo.PropertyType);
                body = Expression.Equal(left, right);
                Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, new ParameterExpression[] { parameter });
                // Each pass nests the earlier chain on the left, e.g. two keys give ((true && A)
                // && B), so the dictionary's enumeration order sets the evaluation order.
                AndPredicate = And(AndPredicate, predicate);
            }
            return AndPredicate;
        }

        public static Expression<Func<T, bool>> Or<T>(string propertyName, object propertyValue)
        {
            Type type = typeof(T);
            var parameter = Expression.Parameter(typeof(T), "or");
            PropertyInfo propertyInfo = type.GetProperty(propertyName);
            Expression left = Expression.Property(parameter, propertyName);
            Type t = propertyInfo.PropertyType;
            if (t == typeof(int) && propertyValue == null)
                propertyValue = 0;
            Expression right = Expression.Constant(propertyValue, propertyInfo.PropertyType);
            Expression body = Expression.Equal(left, right);
            Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, new ParameterExpression[] { parameter });
            Expression<Func<T, bool>> OrPredicate = False<T>();
            OrPredicate = Or(OrPredicate, predicate);
            return OrPredicate;
        }

        public static Expression<Func<T, bool>> Or<T>(Dictionary<string, object> dicProperty)
        {
            Type type = typeof(T);
            var parameter = Expression.Parameter(typeof(T), "parameter");
            Expression left = null;
            Expression right = null;
            Expression body = null;
            // Starting from false means any one matching entry makes the predicate true.
            Expression<Func<T, bool>> OrPredicate = False<T>();
            foreach (var kv in dicProperty)
            {
                string propertyName = kv.Key;
                object propertyValue = kv.Value;
                PropertyInfo propertyInfo = type.GetProperty(propertyName);
                left = Expression.Property(parameter, propertyName);
                Type t = propertyInfo.PropertyType;
                if (t == typeof(int) && propertyValue == null)
                    propertyValue = 0;
                right = Expression.Constant(propertyValue, propertyInfo.PropertyType);
                body = Expression.Equal(left, right);
                Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, new ParameterExpression[] { parameter });
                OrPredicate = Or(OrPredicate, predicate);
            }
            return OrPredicate;
        }
    }
}
