/*
 * Projects the live camera video onto a plane sized and placed at an image target, then captures
 * that plane as a flat, cropped texture. Awake attaches a hidden orthographic camera to the plane
 * and assigns the video background texture to its material. Initialize must run next: it sizes the
 * plane, fits that camera to it and passes video-layout values to the shader. Every frame, and
 * again just before a snapshot, the plane's clip-space matrix is refreshed. TakeSnapshot renders
 * through the hidden camera, crops the central region and hands the result to OnSnapshotTaken.
 */
using System;
using UnityEngine;
using Vuforia;

public class VideoMapper : MonoBehaviour
{           
    public Action<Texture2D> OnSnapshotTaken;
    public Camera arCamera, extractedTextureCamera;
    public SnapshotCamera snapshotCamera;
    public MarkerStateChecker markerStateChecker;

    /// <summary>
    /// Both flags are set in Initialize and pick the crop branch and the cached texture used by
    /// GetCroppedTexture.
    /// </summary>
    private bool isHorizontal, widthLimitedTarget;
    /// <summary>
    /// Created on the first snapshot of each orientation and reused afterwards, so each snapshot
    /// overwrites the instance that earlier subscribers received.
    /// </summary>
    private Texture2D horizontalCroppedTexture, verticalCroppedTexture;
    private Material mainMaterial;        
    
    private void Awake()
    {
        SetCameraParameters();
        mainMaterial = GetComponent<Renderer>().material;
    }

    private void OnDestroy()
    {
        Destroy(horizontalCroppedTexture);
        Destroy(verticalCroppedTexture);
    }

    public void Initialize(ImageTargetBehaviour anImageTarget)
    {
        isHorizontal = anImageTarget.GetSize().x > anImageTarget.GetSize().y;
        // True when the target is wider relative to its height than the screen, e.g. a 2:1 target
        // on a 1920x1080 screen (2 > 1.78).
        widthLimitedTarget = ((anImageTarget.GetSize().x / anImageTarget.GetSize().y) > ((float)Screen.width / (float)Screen.height));
        // The plane must be scaled before AdaptCameraToPlane, which reads localScale.
        SetSizeAndPosition(new Vector2(anImageTarget.GetSize().x, anImageTarget.GetSize().y), anImageTarget.transform.position);
        AdaptCameraToPlane();
        ApplyVuforiaTexture();
        SetVideoMappingShaderParameters();
    }

    public bool IsStable()
    {
        return markerStateChecker.CheckMarkerIn(isHorizontal) && markerStateChecker.CheckAngle();
    }

    private void SetSizeAndPosition(Vector2 scale, Vector3 position)
    {
        transform.localScale = new Vector3(scale.x * 0.1f, 1f, scale.y * 0.1f);
        transform.position = position;			
    }

    private void AdaptCameraToPlane()
    {
        // Fits the orthographic size to whichever dimension limits the target. With the 2:1
        // example, scale.x 0.2 gives 0.2 * (1080/1920) * 10 = 1.125.
        if(widthLimitedTarget)
            extractedTextureCamera.orthographicSize = transform.localScale.x * ((float)Screen.height / (float)Screen.width * 10.0f);
        else
            extractedTextureCamera.orthographicSize = transform.localScale.z * 10.0f;
    }

    private void ApplyVuforiaTexture()
    {
        mainMaterial.SetTexture("_MainTex", VuforiaRenderer.Instance.VideoBackgroundTexture);
    }
        
    public void TakeSnapshot()
    {
        CalculateNewTextureMapping();
        snapshotCamera.TakeSnapshot(extractedTextureCamera, ProcessSnapshot, false, false, false);
    }
    		
    private void Update()
    {
        CalculateNewTextureMapping();
    }

    private void CalculateNewTextureMapping()
    {
        // Combines the AR camera's projection and view with this plane's world matrix, so the
        // shader gets the plane's current position on screen.
        Matrix4x4 m_to_clip_space = GL.GetGPUProjectionMatrix(arCamera.projectionMatrix, false);
        Matrix4x4 m_to_view_space = arCamera.worldToCameraMatrix;
        Matrix4x4 m_to_world_space = transform.localToWorldMatrix;
        mainMaterial.SetMatrix("_MATRIX_MVP", m_to_clip_space * m_to_view_space * m_to_world_space);
    }

    private void SetCameraParameters()
    {
        // Parents the camera to the plane, centred on it and rotated 90 degrees about x to look
        // straight down onto it.
        extractedTextureCamera.transform.parent = transform;
        extractedTextureCamera.transform.localPosition = Vector3.zero;
        extractedTextureCamera.transform.localEulerAngles = new Vector3(90f, 0f, 0f);

        extractedTextureCamera.orthographic = true;
        // A range from -1 to 1 around the camera keeps the plane in view even though the camera
        // sits on it.
        extractedTextureCamera.nearClipPlane = -1.0f;
        extractedTextureCamera.farClipPlane = 1.0f;
        // Renders only this object's layer and stays disabled, so it draws only when
        // snapshotCamera renders it on request.
        extractedTextureCamera.cullingMask = 1 << gameObject.layer;
        extractedTextureCamera.enabled = false;
    }

    private void ProcessSnapshot(Texture snapshotTexture)
    {      
        var croppedTexture = GetCroppedTexture(snapshotTexture);
        if (OnSnapshotTaken != null)
        {
            OnSnapshotTaken.Invoke(croppedTexture);
        }
    }

    private Texture2D GetCroppedTexture(Texture texture)
    {
        RenderTexture rt_save = RenderTexture.active;
        // ReadPixels reads from the active render texture, so the snapshot must be one. The
        // previous active target is restored at the end.
        RenderTexture.active = (RenderTexture)texture;

        float scaleRatio = transform.localScale.x / transform.localScale.z;
        Texture2D croppedTexture = null;
        
        if (widthLimitedTarget)
        {
            // The crop keeps the central half of the width, and its height keeps the plane's
            // aspect. With pixelWidth 1920 and ratio 2: floor(960) / 2 = 480, which gives a
            // 960x480 crop starting at x 480 and y (1080 - 480) / 2 = 300.
            int adaptedCroppedHeight = Mathf.FloorToInt(extractedTextureCamera.pixelWidth / scaleRatio) / 2;
            if (isHorizontal)
            {
                // The texture size is fixed when it is first created. Later snapshots reuse it.
                if (horizontalCroppedTexture == null)
                {
                    horizontalCroppedTexture = new Texture2D(extractedTextureCamera.pixelWidth / 2, adaptedCroppedHeight, TextureFormat.RGB24, false);
                    horizontalCroppedTexture.name = "horizontalCroppedTexture";
                }
                croppedTexture = horizontalCroppedTexture;
            }
            else
            {
                if (verticalCroppedTexture == null)
                {
                    verticalCroppedTexture = new Texture2D(extractedTextureCamera.pixelWidth / 2, adaptedCroppedHeight, TextureFormat.RGB24, false);
                    verticalCroppedTexture.name = "verticalCroppedTexture";
                }
                croppedTexture = verticalCroppedTexture;
            }
			croppedTexture.ReadPixels(new Rect(extractedTextureCamera.pixelWidth * 0.25f,
			                           (extractedTextureCamera.pixelHeight - adaptedCroppedHeight) * 0.5f,
			                           extractedTextureCamera.pixelWidth * 0.5f,
			                           adaptedCroppedHeight), 0, 0, false);
        }
        else
        {
            // Same as the other branch with the axes swapped: the central half of the height, and
            // a width derived from the aspect ratio.
            int adaptedCroppedWidth = Mathf.FloorToInt(extractedTextureCamera.pixelHeight * scaleRatio) / 2;
            if (isHorizontal)
            {
                if (horizontalCroppedTexture == null)
                {
                    horizontalCroppedTexture = new Texture2D(adaptedCroppedWidth, extractedTextureCamera.pixelHeight / 2, TextureFormat.RGB24, false);
                    horizontalCroppedTexture.name = "horizontalCroppedTexture";
                }
                croppedTexture = horizontalCroppedTexture;
            }
            else
            {
                if (verticalCroppedTexture == null)
                {
                    verticalCroppedTexture = new Texture2D(adaptedCroppedWidth, extractedTextureCamera.pixelHeight / 2, TextureFormat.RGB24, false);
                    verticalCroppedTexture.name = "verticalCroppedTexture";
                }
                croppedTexture = verticalCroppedTexture;
            }
			croppedTexture.ReadPixels(new Rect((extractedTextureCamera.pixelWidth - adaptedCroppedWidth) * 0.5f,
			                           extractedTextureCamera.pixelHeight * 0.25f,
			                           adaptedCroppedWidth,
			                           extractedTextureCamera.pixelHeight * 0.5f), 0, 0, false);
        }		

        // On the macOS editor the rows are flipped into a new texture, which is not one of the
        // cached ones.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            croppedTexture = FlipTexture(croppedTexture);
        }
        // Uploads the pixels written by ReadPixels or SetPixel so the texture can be used for
        // rendering.
        croppedTexture.Apply();

        RenderTexture.active = rt_save;

        return croppedTexture;
    }

    private Texture2D FlipTexture(Texture2D source)
    {
        var sourceWidth = source.width;
        var sourceHeight = source.height;

        var resultTexture = new Texture2D(sourceWidth, sourceHeight,TextureFormat.RGB24,false);
        
        for (var x = 0; x < sourceWidth; x++)
        {
            for (var y = 0; y < sourceHeight; y++)
            {
                // Mirrors the rows: row y becomes row height - y - 1.
                resultTexture.SetPixel(x, sourceHeight - y - 1, source.GetPixel(x, y));
            }
        }

        return resultTexture;
    }

    private void SetVideoMappingShaderParameters()
    {
        var textureInfo = VuforiaRenderer.Instance.GetVideoTextureInfo();
        var videoBGInfo = VuforiaRenderer.Instance.GetVideoBackgroundConfig();

        var texSize = textureInfo.textureSize;
        var texHeight = (float)texSize.y;
        var texWidth = (float)texSize.x;
        var imgSize = textureInfo.imageSize;
        var imgHeight = (float)imgSize.y;
        var imgWidth = (float)imgSize.x;

        var configHeight = (float)videoBGInfo.size.x;
        var configWidth = (float)videoBGInfo.size.y;

        // Ratios of the AR camera's pixel size to the background config size, used to scale the
        // image region inside the padded video texture.
        var scaledVideoHeight = (float)arCamera.pixelWidth / configHeight;
        var scaledVideoWidth = (float)arCamera.pixelHeight / configWidth;

        // The start offset is the unused padding plus half of the region trimmed by scaling. For
        // example, texHeight 1024, imgHeight 720 and ratio 1 give 304 / 1024 ≈ 0.297, with a size
        // of 720 / 1024 ≈ 0.703.
        var edgeY = (texHeight - imgHeight + (imgHeight - scaledVideoWidth * imgHeight) * 0.5f) / texHeight;
        var onVideoSizeY = scaledVideoWidth * imgHeight / texHeight;
        var edgeX = (texWidth - imgWidth + (imgWidth - scaledVideoHeight * imgWidth) * 0.5f) / texWidth;
        var onVideoSizeX = scaledVideoHeight * imgWidth / texWidth;
        var backgroundXOffset = (imgWidth - scaledVideoHeight * imgWidth) * 0.5f / texWidth;
        var backgroundYOffset = (imgHeight - scaledVideoWidth * imgHeight) * 0.5f / texHeight;
		
        var mat = mainMaterial;
		
        // Set the offsets and the ratios on the material
        mat.SetFloat("_ScreenEdgeY", edgeY);
        mat.SetFloat("_ScreenOnVideoSizeY", onVideoSizeY);
        mat.SetFloat("_ScreenEdgeX", edgeX);
        mat.SetFloat("_ScreenOnVideoSizeX", onVideoSizeX);
        mat.SetFloat("_ScreenBackgroundOffsetX", backgroundXOffset);
        mat.SetFloat("_ScreenBackgroundOffsetY", backgroundYOffset);

        // Any other camera direction leaves _frontCamera at its previous value.
        if (CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_BACK)
        {
            mat.SetInt("_frontCamera", 0);
        }
        else if (CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT)
        {
            mat.SetInt("_frontCamera", 1);
        }

        if (Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            mat.SetInt("_rightOrientation", 1);
        }
        else
        {
            mat.SetInt("_rightOrientation", 0);
        }
    }
}
