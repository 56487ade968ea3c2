namespace SelneRo
{
    // The callbacks that SelneRo's agents and motions take, and that Lua functions are turned into.
    public delegate void ActionX();

    public delegate void ActionX<T>(T arg);

    public delegate void ActionX<T1, T2>(T1 arg1, T2 arg2);
}
