/*
 * Each frame, Update first ages every ghost, fades its alpha and destroys it at lifetime. Then,
 * while the trail is open and Init has found a child SpriteRenderer, it spawns a new unparented
 * ghost every interval seconds, copying the source's sprite and world pose. OnDestroy removes any
 * ghosts still alive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TinyGame
{
    /// <summary>
    /// A ghost trail behind a sprite: while open, a copy of the sprite is left at the entity's place every interval
    /// and fades out over its lifetime.
    /// </summary>
    public class AfterImageEffects : MonoBehaviour
    {
        private sealed class Ghost
        {
            public SpriteRenderer renderer;
            public float age;
        }

        public bool _OpenAfterImage;
        public float interval = 0.05f;
        public float lifetime = 0.3f;
        public Color color = new Color(1f, 1f, 1f, 0.6f);

        private readonly List<Ghost> m_Ghosts = new List<Ghost>();
        private SpriteRenderer m_Source;
        private float m_Timer;

        public int ghostCount
        {
            get { return m_Ghosts.Count; }
        }

        public void Init()
        {
            // No ghost appears until this runs; until then m_Source stays null and Update only
            // fades existing ghosts.
            m_Source = GetComponentInChildren<SpriteRenderer>();
            m_Timer = 0f;
        }

        private void Update()
        {
            // Walking backwards lets RemoveAt drop entries without skipping any.
            for (int i = m_Ghosts.Count - 1; i >= 0; i--)
            {
                Ghost ghost = m_Ghosts[i];
                ghost.age += Time.deltaTime;
                // A ghost whose object was destroyed elsewhere is dropped as well.
                if (ghost.renderer == null || ghost.age >= lifetime)
                {
                    if (ghost.renderer != null)
                    {
                        Destroy(ghost.renderer.gameObject);
                    }
                    m_Ghosts.RemoveAt(i);
                    continue;
                }
                Color c = color;
                // Example: alpha 0.6, lifetime 0.3 and age 0.15 give 0.6 × 0.5 = 0.3.
                c.a *= 1f - ghost.age / lifetime;
                ghost.renderer.color = c;
            }
            // Fading runs above this check, so closing the trail lets the existing ghosts die out.
            if (!_OpenAfterImage || m_Source == null)
            {
                return;
            }
            m_Timer -= Time.deltaTime;
            // The timer starts at 0, so the first ghost appears on the first open frame.
            if (m_Timer > 0f)
            {
                return;
            }
            m_Timer = interval;
            GameObject go = new GameObject(name + "_AfterImage");
            go.transform.position = m_Source.transform.position;
            go.transform.rotation = m_Source.transform.rotation;
            // Ghosts have no parent, so they stay where they were dropped, and lossyScale carries
            // the world scale.
            go.transform.localScale = m_Source.transform.lossyScale;
            SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
            renderer.sprite = m_Source.sprite;
            renderer.flipY = m_Source.flipY;
            renderer.color = color;
            m_Ghosts.Add(new Ghost { renderer = renderer });
        }

        private void OnDestroy()
        {
            // Ghosts are not children of this object, so without this they would outlive it.
            foreach (Ghost ghost in m_Ghosts)
            {
                if (ghost.renderer != null)
                {
                    Destroy(ghost.renderer.gameObject);
                }
            }
            m_Ghosts.Clear();
        }
    }
}
