// Unity engine stand-in: Gradient with colour and alpha keys, evaluated by blending between keys (working replacement).
using System;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1
    }

    [Serializable]
    public partial struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public partial struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public partial class Gradient
    {
        [SerializeField] private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        [SerializeField] private GradientMode m_Mode = GradientMode.Blend;

        public GradientMode mode
        {
            get => m_Mode;
            set => m_Mode = value;
        }

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                c = m_ColorKeys[n - 1].color;
                if (time <= m_ColorKeys[0].time)
                {
                    c = m_ColorKeys[0].color;
                }
                else
                {
                    for (int i = 0; i < n - 1; i++)
                    {
                        var a = m_ColorKeys[i];
                        var b = m_ColorKeys[i + 1];
                        if (time <= b.time)
                        {
                            if (m_Mode == GradientMode.Fixed)
                            {
                                c = b.color;
                            }
                            else
                            {
                                float span = b.time - a.time;
                                c = Color.Lerp(a.color, b.color, span > 0f ? (time - a.time) / span : 1f);
                            }
                            break;
                        }
                    }
                }
            }
            float alpha = 1f;
            int m = m_AlphaKeys.Length;
            if (m > 0)
            {
                alpha = m_AlphaKeys[m - 1].alpha;
                if (time <= m_AlphaKeys[0].time)
                {
                    alpha = m_AlphaKeys[0].alpha;
                }
                else
                {
                    for (int i = 0; i < m - 1; i++)
                    {
                        var a = m_AlphaKeys[i];
                        var b = m_AlphaKeys[i + 1];
                        if (time <= b.time)
                        {
                            if (m_Mode == GradientMode.Fixed)
                            {
                                alpha = b.alpha;
                            }
                            else
                            {
                                float span = b.time - a.time;
                                alpha = Mathf.Lerp(a.alpha, b.alpha, span > 0f ? (time - a.time) / span : 1f);
                            }
                            break;
                        }
                    }
                }
            }
            return new Color(c.r, c.g, c.b, alpha);
        }
    }
}
