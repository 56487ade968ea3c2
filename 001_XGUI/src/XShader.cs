using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shared shaders, materials and textures that rendering code asks for by name. They are engine data: a shader is
/// found by its name, a material is the one of its name in Resources/Shaders (a ".mat" naming its shader), else one
/// made once over the shader of the same name, and a texture is a blank placeholder. Code that needs them waits for
/// Init, which the boot runs.
/// </summary>
public static class XShader
{
    private static readonly Dictionary<string, Material> s_Materials = new Dictionary<string, Material>();
    private static readonly Dictionary<string, Texture> s_Textures = new Dictionary<string, Texture>();
    private static readonly Dictionary<string, UnityEngine.Object> s_Others = new Dictionary<string, UnityEngine.Object>();

    public static bool isInitSuccessful { get; private set; }

    public static event Action onShaderInitFinish;

    public static void Init()
    {
        isInitSuccessful = true;
        Action handler = onShaderInitFinish;
        onShaderInitFinish = null;
        if (handler != null)
        {
            handler();
        }
    }

    public static Shader GetShader(string name)
    {
        return Shader.Find(name);
    }

    public static Material GetMaterial(string name)
    {
        Material material;
        if (!s_Materials.TryGetValue(name, out material) || material == null)
        {
            material = Resources.Load<Material>("Shaders/" + name);
            if (material == null)
            {
                material = new Material(Shader.Find(name));
                material.name = name;
            }
            s_Materials[name] = material;
        }
        return material;
    }

    public static Texture GetTexture(string name)
    {
        Texture texture;
        if (!s_Textures.TryGetValue(name, out texture) || texture == null)
        {
            texture = new Texture2D(1, 1);
            texture.name = name;
            s_Textures[name] = texture;
        }
        return texture;
    }

    // Any other shared asset; null for a name that none was kept under.
    public static UnityEngine.Object GetOther(string name)
    {
        UnityEngine.Object other;
        s_Others.TryGetValue(name, out other);
        return other;
    }
}
