/*
 * Measures average frames per second over half-second windows and keeps a furniture count, which a
 * private check combines to decide whether the device is good enough. The owner must call Update
 * once per frame. The singleton is created lazily; Init resets the timer and Destroy resets the
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//设备检测 时时监控每帧刷新率 如果没有达到最优设备要求 节点一些物件
public class DeviceHelper
{
    private static DeviceHelper _instance;
    public int currnetFurnitureCount = 0;
    private const int LIMIT_FURNITURE_COUNT = 30;  
    private const int LIMIT_FPS = 18;  

    public static DeviceHelper instance
    {
        get
        {
            if (_instance == null)            
                _instance = new DeviceHelper();
            return _instance;
        }
    }

    public bool CanShowCameraButton
    {
        get
        {
            return true;
        }
    }

    public static bool HaveInstance()
    {
        return _instance != null;
    }

    public static void CreateInstance()
    {
        instance.Init();
    }

    public static void DesoryInstance()
    {
        _instance.Destroy();
        _instance = null;
    }

    private void Init()
    {      
         addTime = 0;
        
    }

    private const float FREQUENCY = 0.5f;   // 采样时间的单位是秒

    private     float _accum = 0;       //累计
  
    private int _frames = 0;

    float fps = 0;
    float addTime = 0;

    public void Update()
    {

        addTime += Time.deltaTime;

        // Example: 30 frames with deltaTime 1/60 and timeScale 1 fill 0.5 s and accumulate 1800,
        // giving an fps of 60.
        _accum += Time.timeScale / Time.deltaTime;
        ++_frames;

      

        if (addTime >= FREQUENCY)
        {
            fps = _accum / _frames;          
            _frames = 0;
            _accum = 0.0F;
            addTime = 0;       
        }     

    }
    public void Destroy()
    {
        currnetFurnitureCount = 0;              
    }

    private bool IsGoodDevice()
    {
        // At exactly 18 fps both sides are false, so the device does not count as good whatever
        // the furniture count.
        return fps > LIMIT_FPS || (fps < LIMIT_FPS && currnetFurnitureCount < LIMIT_FURNITURE_COUNT);
    }
}
