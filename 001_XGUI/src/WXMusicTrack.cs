/*
 * Timeline track that accepts only WXMusicAsset clips, drawn in a custom color.
 */
using UnityEngine;
using UnityEngine.Timeline;

[TrackClipType(typeof(WXMusicAsset))]
[TrackColor(1, 0.24313725490196078f, 0.5843137254901961f)]
public class WXMusicTrack : TrackAsset
{
}
