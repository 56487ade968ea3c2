/// <summary>
/// Game-wide enumerations for eight-way directions, draw shapes, mirroring, platform selection,
/// rendering modes and a second platform list; FT_Guidance starts at 1, so a default of 0 matches
/// no named direction.
/// </summary>
public enum FT_Guidance
{
    Up = 1,
    Down = 2,
    Left = 3,
    Right = 4,
    LeftUp = 5,
    RightUp = 6,
    LeftDown = 7,
    RightDown = 8,
}

public enum FtDrawType
{
    DrawSector = 0,
    DrawCircle = 1,
    DrawRectangle = 2,
    DrawRectangle2D = 3,
    /// <summary>
    /// The solid variants repeat the first four shapes in the same order, offset by 4.
    /// </summary>
    DrawSectorSolid = 4,
    DrawCircleSolid = 5,
    DrawRectangleSolid = 6,
    DrawRectangleSolid2D = 7,
}

public enum MirrorDirection
{
    Right = 0,
    Left = 1,
    Down = 2,
}

public enum PfGameState
{
    None = 0,
    WxMini = 1,
    QQ = 2,
    ACWebGL = 3,
    CJ360 = 4,
    ACFlash = 5,
    Steam = 6,
    ACXunleiGame = 7,
    ACPC = 8,
    ACYY = 9,
    ACHuYa = 10,
    ACLieBao = 11,
    ACIqiyiWebGl = 12,
}

public enum RenderingMode
{
    Opaque = 0,
    Cutout = 1,
    Fade = 2,
    Transparent = 3,
}

public enum YYPlatform
{
    None = 0,
    YY = 1,
    Huya = 2,
    Liebao = 3,
}
