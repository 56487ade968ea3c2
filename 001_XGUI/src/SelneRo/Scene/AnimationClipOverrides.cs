/*
 * Holds pairs of an original animation clip and its replacement, and lets callers read or replace
 * the replacement by the original clip's name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SelneRo.Scene {
    public class AnimationClipOverrides : List<KeyValuePair<AnimationClip,AnimationClip>>
    {
        public AnimationClipOverrides(int capacity) : base(capacity) {}

        public AnimationClip this[string name]
        {
            get
            { 
                // An unknown name yields the default pair, so the getter returns null.
                return this.Find(x => x.Key.name.Equals(name)).Value; 
            }
            set
            {
                int index = this.FindIndex(x => x.Key.name.Equals(name));
                // Setting a name that matches no original clip does nothing.
                if(index != -1)
                    this[index] = new KeyValuePair<AnimationClip, AnimationClip>(this[index].Key, value); 
            }
        }
    }
}
