// Stand-in for 002's own XSInterface (not outside code): temporary, so that branch area-pelviza builds alone while
// 002_UnityStandardAssets/src/XSInterface.cs waits on the other story classes; only the member that the entity files
// call is named. Delete with the rest of this folder once XSInterface.cs builds.
using UnityEngine;

public class XSInterface
{
    public interface GameInterface
    {
        Color GetUintToColor(uint color);
    }

    public static GameInterface gameInterface;
}
