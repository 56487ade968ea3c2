/*
 * On Start, and only if XSInterface.gameInterface is not null, turns the EntiyFun value and string
 * args set on this component into CallEntityFunction calls. Position sync sets the position from
 * three floats and then sends it to the server. Rotation passes one float as the middle of three
 * values.
 */
using UnityEngine;

public class XSCallEntityFunc : MonoBehaviour
{
    public EntiyFun func;
    public string[] args;

    private void Start()
    {
        if(XSInterface.gameInterface != null)
        Call();
    }
    private void Call()
    {
        switch (func)
        {
            case EntiyFun.SetPositionToServer:
                // Any other number of args skips the case without an error.
                if(args != null && args.Length == 3)
                {
                    // TryParse leaves 0 on text it cannot read, so args "1.5", "abc", "2" become
                    // the position (1.5, 0, 2).
                    float.TryParse(args[0], out float x);
                    float.TryParse(args[1], out float y);
                    float.TryParse(args[2], out float z);
                    XSInterface.gameInterface.CallEntityFunction("SetPosition", new object[] { x,y,z },false);

                    XSInterface.gameInterface.CallEntityFunction("SendPosToServer",new object[] { }, false);
                }
                    break;
            case EntiyFun.SetRotationV:
                if (args != null && args.Length == 1)
                {
                    float.TryParse(args[0], out float x);
                    XSInterface.gameInterface.CallEntityFunction("SetRotationV", new object[] { 0, x, 0 }, true);
                    
                }
                break;
        }
    }
    public enum EntiyFun
    {
        SetPositionToServer = 0,//玩家位置同步
        SetRotationV = 1,//客户端角色旋转朝向
    }
}
