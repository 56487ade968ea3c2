// Stand-in only, no Unity counterpart: how an asset file's bytes become an asset, for AssetBundle and AssetDatabase.
// The file decides what the asset is when the type asked for allows it: a ".prefab" is a view in the Resources format,
// ".anim" an AnimationClip, ".wav", ".ogg" or ".mp3" an AudioClip with the file's length, channels and frequency,
// ".mixer" an AudioMixer with one group path a line, ".png" or ".jpg" a Texture2D of the file's size (or a Sprite over
// all of it), ".mat" a Material in the JsonUtility form {"shader": name}, ".controller" or ".overrideController" the
// text AnimatorControllerFiles reads. A ScriptableObject is its JsonUtility text, any file reads as a TextAsset, and
// other asset types load as blank placeholders. A view or a controller names other assets of the same place by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NAudio.Wave;
using NVorbis;
using SkiaSharp;
using UnityEngine.Audio;

namespace UnityEngine
{
    internal static class AssetFiles
    {
        internal static Object ToAsset(string path, byte[] data, Type type, Func<string, Type, Object> load)
        {
            Object asset;
            string extension = Path.GetExtension(path).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(path);
            if (extension == ".prefab" && type.IsAssignableFrom(typeof(GameObject)))
            {
                asset = Resources.ReadView(Encoding.UTF8.GetString(data).Split('\n'), load);
            }
            else if (extension == ".anim" && type.IsAssignableFrom(typeof(AnimationClip)))
            {
                asset = new AnimationClip();
            }
            else if ((extension == ".wav" || extension == ".ogg" || extension == ".mp3") && type.IsAssignableFrom(typeof(AudioClip)))
            {
                asset = ReadAudioClip(name, data);
            }
            else if (extension == ".mixer" && type.IsAssignableFrom(typeof(AudioMixer)))
            {
                asset = new AudioMixer(name, Encoding.UTF8.GetString(data).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
            }
            else if ((extension == ".png" || extension == ".jpg") && (type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite)))
            {
                Texture2D texture = ReadTextureSize(data);
                texture.name = name;
                asset = type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
            }
            else if (extension == ".mat" && type.IsAssignableFrom(typeof(Material)))
            {
                asset = JsonUtility.FromJson<Material>(Encoding.UTF8.GetString(data));
            }
            else if (typeof(RuntimeAnimatorController).IsAssignableFrom(type)
                || (extension == ".controller" || extension == ".overridecontroller") && type.IsAssignableFrom(typeof(AnimatorOverrideController)))
            {
                asset = AnimatorControllerFiles.Read(name, Encoding.UTF8.GetString(data),
                    type == typeof(AnimatorOverrideController) || extension == ".overridecontroller", load);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(Encoding.UTF8.GetString(data), so);
                asset = so;
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(data);
            }
            else if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                asset = (Object)Activator.CreateInstance(type);
            }
            else
            {
                return null;
            }
            asset.name = name;
            return asset;
        }

        // One asset object a file (by its key) while it lives, as Unity hands out: the loaded one when it is of the type asked.
        internal static Object Cached(Dictionary<string, Object> loaded, string key, Type type, Func<Object> read)
        {
            if (loaded.TryGetValue(key, out Object asset) && asset != null && type.IsInstanceOfType(asset))
            {
                return asset;
            }
            asset = read();
            if (asset != null)
            {
                loaded[key] = asset;
            }
            return asset;
        }

        // An asset file of the data folder by its name, read as the editor reads it.
        internal static Object FromDataFolder(string name, Type type)
        {
            return UnityEditor.AssetDatabase.LoadAssetAtPath(Path.Combine(Application.dataPath, name), type);
        }

        private static AudioClip ReadAudioClip(string name, byte[] data)
        {
            using (MemoryStream stream = new MemoryStream(data))
            {
                string kind = Encoding.ASCII.GetString(data, 0, Math.Min(4, data.Length));
                if (kind == "RIFF")
                {
                    using (WaveFileReader wave = new WaveFileReader(stream))
                    {
                        return AudioClip.Create(name, (int)wave.SampleCount, wave.WaveFormat.Channels, wave.WaveFormat.SampleRate, false);
                    }
                }
                if (kind == "OggS")
                {
                    using (VorbisReader vorbis = new VorbisReader(stream, false))
                    {
                        return AudioClip.Create(name, (int)vorbis.TotalSamples, vorbis.Channels, vorbis.SampleRate, false);
                    }
                }
                Mp3Frame first = Mp3Frame.LoadFromStream(stream);
                if (first == null)
                {
                    throw new InvalidDataException("Not a WAV, Ogg Vorbis or MP3 file: " + name);
                }
                int samples = 0;
                for (Mp3Frame frame = first; frame != null; frame = Mp3Frame.LoadFromStream(stream))
                {
                    samples += frame.SampleCount;
                }
                return AudioClip.Create(name, samples, first.ChannelMode == ChannelMode.Mono ? 1 : 2, first.SampleRate, false);
            }
        }

        // The size from the PNG or JPEG header, read by SkiaSharp's codec as ImageConversion reads it; the pixels stay blank.
        private static Texture2D ReadTextureSize(byte[] data)
        {
            using (SKCodec codec = SKCodec.Create(new MemoryStream(data)))
            {
                if (codec == null || (codec.EncodedFormat != SKEncodedImageFormat.Png && codec.EncodedFormat != SKEncodedImageFormat.Jpeg))
                {
                    throw new InvalidDataException("Not a PNG or JPEG file.");
                }
                return new Texture2D(codec.Info.Width, codec.Info.Height);
            }
        }
    }
}
