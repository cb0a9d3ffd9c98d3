using System;
using System.Linq.Expressions;

namespace EVNODOR.WPFUtils
{
    public static class Utilities
    {
        /// <summary>
        /// The name of the member the lambda reads: p => p.X gives "X". The Convert that boxing adds
        /// for value types is unwrapped, and the member need not be read from the parameter.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T, object>> property)
        {
            Expression body = property.Body;
            var unary = body as UnaryExpression;
            if (unary != null && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;
            var member = body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression does not read a member.", "property");
            return member.Member.Name;
        }
    }
}
