/*
 * Rewrites expression trees so that a field or property read on a constant object, such as a
 * captured local, becomes a constant holding its current value, except on a type named "Params".
 */
using System.Linq.Expressions;
using System.Reflection;

namespace Lorrerex.Shared.Adapters
{
    public class Mvisitor : ExpressionVisitor
    {
        protected override Expression VisitMember(MemberExpression memberExpression)
        {
            // The owner is visited first, so a chain like c.a.b folds inward: c.a becomes a
            // constant, and then b is read from it.
            var expr = Visit(memberExpression.Expression);
            if (!(expr is ConstantExpression))
                return base.VisitMember(memberExpression);
            var obj = ((ConstantExpression)expr).Value;
            var member = memberExpression.Member;
            {
                if (member.ReflectedType != null && member.ReflectedType.Name=="Params")    //specific to adapters
                    return base.VisitMember(memberExpression);
                if (member is FieldInfo)
                {
                    var value = ((FieldInfo)member).GetValue(obj);
                    return Expression.Constant(value);
                }
                if (!(member is PropertyInfo)) return base.VisitMember(memberExpression);
                var value1 = ((PropertyInfo)member).GetValue(obj, null);
                return Expression.Constant(value1);
            }
        }

    }
}
