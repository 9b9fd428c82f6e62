/*
 * Image effect that pixelates the camera image. It downsamples to a buffer w pixels wide with
 * point filtering and blits that back to the screen.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/PixelBoy")]
    [ExecuteInEditMode]
    public class PixelBoy : MonoBehaviour
    {
        public Camera cam;
        public int w = 720;
        private int h;


        protected void Start()
        {

            cam = GetComponent<Camera>();

            if (!SystemInfo.supportsImageEffects)
            {
                enabled = false;
                return;
            }
        }
        void Update()
        {
            float ratio = ((float)cam.pixelHeight / (float)cam.pixelWidth);
            // Height keeps the camera's aspect: for a 1920x1080 camera the ratio is 0.5625, giving
            // h = 405 when w is 720.
            h = Mathf.RoundToInt(w * ratio);
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {

                source.filterMode = FilterMode.Point;
                RenderTexture buffer = RenderTexture.GetTemporary(w, h, -1);              
                buffer.filterMode = FilterMode.Point;
                Graphics.Blit(source, buffer);
                Graphics.Blit(buffer, destination);
                RenderTexture.ReleaseTemporary(buffer);

        }

    }
