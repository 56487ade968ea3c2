using System;
using System.Security;
using System.Text;
using System.Runtime.InteropServices;




//导入360GameEngine.dll的函数
public class GameEngine360{
    //IGameEngine360* GameEngine_Init_f( const char* chGkey,int gType, HWND hWndGameHwnd);
    [DllImport("360GameEngine", CallingConvention = CallingConvention.StdCall)]
    public static extern bool GameEngine_Init_f(string chGkey,int gType, IntPtr hWndGameHwnd);

    //IGameEngine360* GameEngine_GetInterface_f();
    [DllImport("360GameEngine", CallingConvention = CallingConvention.StdCall)]
    public static extern IntPtr GameEngine_GetInterface_f();

    //bool BShowIapPayWnd_f(IGameEngine360* ge, const char* chUserID, const char* chSkey, const char* chAmount);
    [DllImport("360GameEngine", CallingConvention = CallingConvention.StdCall)]
    public static extern bool BShowIapPayWnd_f(IntPtr ge, string chUserID, string chSkey, string chAmount);

	//bool BShowMiniPayWnd_f(IGameEngine360* ge, const char* chUserID, const char* chSkey, const char* chAmount,
    //                const char* chRid, const char* chPid, const char* strExtscp, const char* strPayKey);
    [DllImport("360GameEngine", CallingConvention = CallingConvention.StdCall)]
    public static extern bool BShowMiniPayWnd_f(IntPtr ge, string chUserID, string chSkey, string chAmount,
    								   string chRid,string chPid,string strExtscp,string strPayKey);

    //bool BSetPayWndSize_f(IGameEngine360* ge, int w,int h);
    [DllImport("360GameEngine", CallingConvention = CallingConvention.StdCall)]
    public static extern bool BSetPayWndSize_f(IntPtr ge, int w,int h);

    //bool GameEngine_Release_f(IGameEngine360* ge);
    [DllImport("360GameEngine", CallingConvention = CallingConvention.StdCall)]
    public static extern bool GameEngine_Release_f(IntPtr ge);



    //获取参数数 (C#中string作为输出时无效 所以用StringBuilder,不清楚数据多大时可使用2048字节,所以另提供一个方法指定函数指定buff大小）
    //int IGetGameParam_f(IGameEngine360* ge , char *chParam, int iSize);
    [DllImport("360GameEngine", CallingConvention = CallingConvention.StdCall)]
    public static extern int IGetGameParam_f(IntPtr ge, StringBuilder chParam, int iSize);

    /// <summary>
    /// Same as IGetGameParam_f but looks up one value by key. The StringBuilder must be created
    /// with capacity of at least iSize, since the native side writes up to iSize chars into it; a
    /// larger value may be cut off.
    /// </summary>
    [DllImport("360GameEngine", CallingConvention = CallingConvention.StdCall)]
    public static extern int IGetGameParamByKey_f(IntPtr ge, string chKey, StringBuilder chParam, int iSize);

}
