// Stand-in for XLua (xLua's runtime, not available here): builds a delegate of any type over a Lua function, with System.Linq.Expressions.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace XLua
{
    internal sealed class LuaDelegateBridge
    {
        private readonly LuaFunction m_Function;
        private readonly Type[] m_ResultTypes;

        public LuaDelegateBridge(LuaFunction function, Type[] resultTypes)
        {
            m_Function = function;
            m_ResultTypes = resultTypes;
        }

        // Calls the function with the delegate's in/ref arguments; returns the return value, then the out/ref values.
        public object[] Invoke(object[] args)
        {
            return m_Function.CallTyped(args, m_ResultTypes, false);
        }
    }

    internal static class DelegateFactory
    {
        private static readonly MethodInfo s_Invoke = typeof(LuaDelegateBridge).GetMethod("Invoke");

        // One compiled maker per delegate type; each call makes a new delegate over its own function.
        private static readonly ConcurrentDictionary<Type, Func<LuaFunction, Delegate>> s_Makers = new ConcurrentDictionary<Type, Func<LuaFunction, Delegate>>();

        public static Delegate Create(Type delegateType, LuaFunction function)
        {
            return s_Makers.GetOrAdd(delegateType, Build)(function);
        }

        private static Func<LuaFunction, Delegate> Build(Type delegateType)
        {
            MethodInfo invoke = delegateType.GetMethod("Invoke");
            if (invoke == null)
            {
                throw new InvalidCastException(delegateType.FullName + " is not a delegate type");
            }
            ParameterInfo[] parameters = invoke.GetParameters();
            ParameterExpression[] lambdaParameters = new ParameterExpression[parameters.Length];
            List<Expression> inputs = new List<Expression>();
            List<int> byRef = new List<int>();
            for (int i = 0; i < parameters.Length; i++)
            {
                ParameterInfo p = parameters[i];
                lambdaParameters[i] = Expression.Parameter(p.ParameterType, p.Name);
                bool isOut = p.ParameterType.IsByRef && p.IsOut && !p.IsIn;
                if (!isOut)
                {
                    inputs.Add(Expression.Convert(lambdaParameters[i], typeof(object)));
                }
                if (p.ParameterType.IsByRef)
                {
                    byRef.Add(i);
                }
            }

            bool returnsValue = invoke.ReturnType != typeof(void);
            List<Type> resultTypes = new List<Type>();
            if (returnsValue)
            {
                resultTypes.Add(invoke.ReturnType);
            }
            foreach (int i in byRef)
            {
                resultTypes.Add(parameters[i].ParameterType.GetElementType());
            }

            ParameterExpression bridge = Expression.Parameter(typeof(LuaDelegateBridge), "bridge");
            ParameterExpression results = Expression.Variable(typeof(object[]), "results");
            List<Expression> body = new List<Expression>();
            body.Add(Expression.Assign(results, Expression.Call(bridge, s_Invoke, Expression.NewArrayInit(typeof(object), inputs))));
            int slot = returnsValue ? 1 : 0;
            foreach (int i in byRef)
            {
                Type element = parameters[i].ParameterType.GetElementType();
                body.Add(Expression.Assign(lambdaParameters[i], Expression.Convert(Expression.ArrayIndex(results, Expression.Constant(slot)), element)));
                slot++;
            }
            if (returnsValue)
            {
                body.Add(Expression.Convert(Expression.ArrayIndex(results, Expression.Constant(0)), invoke.ReturnType));
            }
            else
            {
                body.Add(Expression.Empty());
            }
            BlockExpression block = Expression.Block(invoke.ReturnType, new[] { results }, body);
            LambdaExpression lambda = Expression.Lambda(delegateType, block, lambdaParameters);
            Func<LuaDelegateBridge, Delegate> make = Expression.Lambda<Func<LuaDelegateBridge, Delegate>>(lambda, bridge).Compile();
            Type[] types = resultTypes.ToArray();
            return function => make(new LuaDelegateBridge(function, types));
        }
    }
}
