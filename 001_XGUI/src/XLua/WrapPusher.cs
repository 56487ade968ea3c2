using System;

namespace XLua
{
    // The typed pushers that the wraps call for the game's own enums; they push as the translator pushes any value, the
    // same way the wraps register the enum constants.
    public static class WrapPusher
    {
        public static void PushQualityManagerQualityLevel(this ObjectTranslator translator, IntPtr L, QualityManager.QualityLevel val)
        {
            translator.Push(L, val);
        }

        public static void PushDevicesComponentDevicesState(this ObjectTranslator translator, IntPtr L, DevicesComponent.DevicesState val)
        {
            translator.Push(L, val);
        }

        public static void PushMMOCameraControl(this ObjectTranslator translator, IntPtr L, MMOCamera.Control val)
        {
            translator.Push(L, val);
        }

        public static void PushWebSCRequestErrorType(this ObjectTranslator translator, IntPtr L, WebSCRequest.ErrorType val)
        {
            translator.Push(L, val);
        }

        public static void PushXAvatarBoneEffQuality(this ObjectTranslator translator, IntPtr L, XAvatar.BoneEffQuality val)
        {
            translator.Push(L, val);
        }
    }
}
