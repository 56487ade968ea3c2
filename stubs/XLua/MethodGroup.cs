// Stand-in for XLua (xLua's runtime, not available here): MethodGroup, a reflection-bound method, constructor or delegate call with overload choice.
using System;
using System.Collections.Generic;
using System.Reflection;
using KLua = KeraLua.Lua;

namespace XLua
{
    internal sealed class MethodGroup
    {
        internal enum Kind
        {
            Static,
            Instance,
            Constructor
        }

        private sealed class Candidate
        {
            public MethodBase Method;
            public ParameterInfo[] Parameters;
            public int[] Inputs;
            public int[] Outputs;
            public bool HasParams;
            public Type ParamsElement;
            public bool ReturnsValue;
        }

        private const int Rejected = int.MinValue;

        private readonly ObjectTranslator m_Translator;
        private readonly Type m_Type;
        private readonly string m_Name;
        private readonly Kind m_Kind;
        private readonly Candidate[] m_Candidates;
        private readonly int m_MaxArguments;

        // A null entry among constructors stands for a value type's implicit parameterless constructor.
        // maxArguments, when positive, ignores extra Lua arguments (Lua passes the operand twice to __unm).
        public MethodGroup(ObjectTranslator translator, Type type, string name, IList<MethodBase> methods, Kind kind, int maxArguments = 0)
        {
            m_MaxArguments = maxArguments;
            m_Translator = translator;
            m_Type = type;
            m_Kind = kind;
            m_Name = kind == Kind.Constructor ? ReflectionBinder.TypeName(type) + " constructor" : ReflectionBinder.TypeName(type) + "." + name;
            m_Candidates = new Candidate[methods.Count];
            for (int i = 0; i < methods.Count; i++)
            {
                m_Candidates[i] = MakeCandidate(methods[i]);
            }
        }

        private static Candidate MakeCandidate(MethodBase method)
        {
            Candidate c = new Candidate();
            c.Method = method;
            c.Parameters = method == null ? new ParameterInfo[0] : method.GetParameters();
            List<int> inputs = new List<int>();
            List<int> outputs = new List<int>();
            for (int i = 0; i < c.Parameters.Length; i++)
            {
                ParameterInfo p = c.Parameters[i];
                bool byRef = p.ParameterType.IsByRef;
                bool isOut = byRef && p.IsOut && !p.IsIn;
                if (!isOut)
                {
                    inputs.Add(i);
                }
                if (byRef)
                {
                    outputs.Add(i);
                }
            }
            c.Inputs = inputs.ToArray();
            c.Outputs = outputs.ToArray();
            if (c.Parameters.Length > 0)
            {
                ParameterInfo last = c.Parameters[c.Parameters.Length - 1];
                if (!last.ParameterType.IsByRef && last.ParameterType.IsArray && last.IsDefined(typeof(ParamArrayAttribute), false))
                {
                    c.HasParams = true;
                    c.ParamsElement = last.ParameterType.GetElementType();
                }
            }
            MethodInfo info = method as MethodInfo;
            c.ReturnsValue = method == null || method is ConstructorInfo || (info != null && info.ReturnType != typeof(void));
            return c;
        }

        public int Call(IntPtr L)
        {
            KLua lua = KLua.FromIntPtr(L);
            int top = lua.GetTop();
            int first = m_Kind == Kind.Static ? 1 : 2;
            if (m_MaxArguments > 0)
            {
                top = Math.Min(top, first + m_MaxArguments - 1);
            }
            object target = null;
            if (m_Kind == Kind.Instance)
            {
                target = m_Translator.GetCSObj(lua, 1);
                if (target == null || !m_Type.IsInstanceOfType(target))
                {
                    return LuaDLL.Lua.luaL_error(L, "invalid arguments to " + m_Name + ": the object must come first (call it with ':')");
                }
            }

            // This scores every overload and calls the highest, with an earlier candidate winning
            // a tie. xLua instead tries the overloads in order and calls the first one that
            // accepts the arguments.
            Candidate best = null;
            int bestScore = Rejected;
            foreach (Candidate candidate in m_Candidates)
            {
                int score = Score(lua, candidate, first, top);
                if (score > bestScore)
                {
                    best = candidate;
                    bestScore = score;
                }
            }
            if (best == null)
            {
                return LuaDLL.Lua.luaL_error(L, "invalid arguments to " + m_Name + "!");
            }

            object[] args = BuildArguments(lua, best, first, top);
            object result;
            try
            {
                if (best.Method == null)
                {
                    result = Activator.CreateInstance(m_Type);
                }
                else if (best.Method is ConstructorInfo)
                {
                    result = ((ConstructorInfo)best.Method).Invoke(args);
                }
                else
                {
                    result = best.Method.Invoke(target, args);
                }
            }
            catch (TargetInvocationException e)
            {
                return LuaDLL.Lua.luaL_error(L, "c# exception:" + (e.InnerException ?? e));
            }

            lua.CheckStack(best.Outputs.Length + 2);
            int pushed = 0;
            if (best.ReturnsValue)
            {
                m_Translator.PushValue(lua, result);
                pushed++;
            }
            foreach (int output in best.Outputs)
            {
                m_Translator.PushValue(lua, args[output]);
                pushed++;
            }
            return pushed;
        }

        private int Score(KLua lua, Candidate c, int first, int top)
        {
            int given = Math.Max(top - first + 1, 0);
            int fixedCount = c.HasParams ? c.Inputs.Length - 1 : c.Inputs.Length;
            if (!c.HasParams && given > fixedCount)
            {
                return Rejected;
            }
            int score = 0;
            for (int i = 0; i < fixedCount; i++)
            {
                ParameterInfo p = c.Parameters[c.Inputs[i]];
                if (i < given)
                {
                    int s = m_Translator.Score(lua, first + i, p.ParameterType);
                    if (s == 0)
                    {
                        return Rejected;
                    }
                    score += s * 10;
                }
                else if (p.IsOptional)
                {
                    score -= 1;
                }
                else
                {
                    return Rejected;
                }
            }
            if (c.HasParams)
            {
                int extra = given - fixedCount;
                Type arrayType = c.Parameters[c.Parameters.Length - 1].ParameterType;
                if (extra == 1 && IsArrayArgument(lua, first + fixedCount, arrayType))
                {
                    score += 30;
                }
                else
                {
                    for (int i = 0; i < extra; i++)
                    {
                        int s = m_Translator.Score(lua, first + fixedCount + i, c.ParamsElement);
                        if (s == 0)
                        {
                            return Rejected;
                        }
                        score += s * 10;
                    }
                }
                score -= 2;
            }
            return score;
        }

        private bool IsArrayArgument(KLua lua, int idx, Type arrayType)
        {
            object o = m_Translator.GetCSObj(lua, idx);
            return o != null && arrayType.IsInstanceOfType(o);
        }

        private object[] BuildArguments(KLua lua, Candidate c, int first, int top)
        {
            int given = Math.Max(top - first + 1, 0);
            object[] args = new object[c.Parameters.Length];
            int fixedCount = c.HasParams ? c.Inputs.Length - 1 : c.Inputs.Length;
            for (int i = 0; i < fixedCount; i++)
            {
                ParameterInfo p = c.Parameters[c.Inputs[i]];
                args[c.Inputs[i]] = i < given ? m_Translator.ToCSharp(lua, first + i, p.ParameterType) : DefaultFor(p);
            }
            if (c.HasParams)
            {
                int extra = Math.Max(given - fixedCount, 0);
                int last = c.Parameters.Length - 1;
                Type arrayType = c.Parameters[last].ParameterType;
                if (extra == 1 && IsArrayArgument(lua, first + fixedCount, arrayType))
                {
                    args[last] = m_Translator.GetCSObj(lua, first + fixedCount);
                }
                else
                {
                    Array array = Array.CreateInstance(c.ParamsElement, extra);
                    for (int i = 0; i < extra; i++)
                    {
                        array.SetValue(m_Translator.ToCSharp(lua, first + fixedCount + i, c.ParamsElement), i);
                    }
                    args[last] = array;
                }
            }
            for (int i = 0; i < c.Parameters.Length; i++)
            {
                Type t = c.Parameters[i].ParameterType;
                if (t.IsByRef && args[i] == null && t.GetElementType().IsValueType)
                {
                    args[i] = Activator.CreateInstance(t.GetElementType());
                }
            }
            return args;
        }

        private static object DefaultFor(ParameterInfo p)
        {
            Type type = p.ParameterType;
            if (p.HasDefaultValue)
            {
                object value = p.DefaultValue;
                if (value == null)
                {
                    return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
                }
                if (type.IsEnum && !type.IsInstanceOfType(value))
                {
                    return Enum.ToObject(type, value);
                }
                return value;
            }
            return Type.Missing;
        }
    }
}
