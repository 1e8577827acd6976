// Stand-in for Vuforia (an AR engine and camera device, not rebuilt): the video background. The texture is a blank
// 1024 x 512 placeholder holding a 640 x 480 camera image; the background is that image scaled to cover the screen.
using UnityEngine;

namespace Vuforia
{
    public class VuforiaRenderer
    {
        public struct Vec2I
        {
            public int x;
            public int y;

            public Vec2I(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        public struct VideoBGCfgData
        {
            public Vec2I size;
        }

        public struct VideoTextureInfo
        {
            public Vec2I textureSize;
            public Vec2I imageSize;
        }

        private const int TextureWidth = 1024;
        private const int TextureHeight = 512;
        private const int ImageWidth = 640;
        private const int ImageHeight = 480;

        private static VuforiaRenderer s_instance;

        private Texture2D _videoBackgroundTexture;

        public static VuforiaRenderer Instance
        {
            get { return s_instance ?? (s_instance = new VuforiaRenderer()); }
        }

        public Texture VideoBackgroundTexture
        {
            get
            {
                if (_videoBackgroundTexture == null)
                {
                    _videoBackgroundTexture = new Texture2D(TextureWidth, TextureHeight, TextureFormat.RGB24, false);
                    _videoBackgroundTexture.name = "VuforiaVideoBackground";
                }
                return _videoBackgroundTexture;
            }
        }

        public VideoTextureInfo GetVideoTextureInfo()
        {
            return new VideoTextureInfo
            {
                textureSize = new Vec2I(TextureWidth, TextureHeight),
                imageSize = new Vec2I(ImageWidth, ImageHeight)
            };
        }

        /// <summary>
        /// The camera image, turned with the screen (portrait or landscape), scaled to cover the screen and centred.
        /// </summary>
        public VideoBGCfgData GetVideoBackgroundConfig()
        {
            bool portrait = Screen.height > Screen.width;
            float imageWidth = portrait ? ImageHeight : ImageWidth;
            float imageHeight = portrait ? ImageWidth : ImageHeight;
            float scale = Mathf.Max(Screen.width / imageWidth, Screen.height / imageHeight);
            return new VideoBGCfgData
            {
                size = new Vec2I(Mathf.RoundToInt(imageWidth * scale), Mathf.RoundToInt(imageHeight * scale))            };
        }

        internal static void ResetInstance()
        {
            s_instance = null;
        }
    }
}
