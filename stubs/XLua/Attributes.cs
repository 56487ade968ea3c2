// Stand-in for XLua (xLua's runtime, not available here): the marker attributes the game code carries.
using System;

namespace XLua
{
    // Marks wrap callbacks for AOT builds; it has no effect on .NET.
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }

    // Delegates and types Lua values are converted into; the stand-in builds the bridges at run time for any delegate.
    [AttributeUsage(AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Struct)]
    public class CSharpCallLuaAttribute : Attribute
    {
    }

    // Types kept for reflection in stripped builds; nothing to do here.
    [AttributeUsage(AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public class ReflectionUseAttribute : Attribute
    {
    }

    public enum OptimizeFlag
    {
        Default = 0,
        PackAsTable = 1
    }

    // Value types xLua would pass without boxing; the stand-in boxes them like any other value.
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum)]
    public class GCOptimizeAttribute : Attribute
    {
        public GCOptimizeAttribute()
            : this(OptimizeFlag.Default)
        {
        }

        public GCOptimizeAttribute(OptimizeFlag flag)
        {
            Flag = flag;
        }

        public OptimizeFlag Flag { get; private set; }
    }
}
