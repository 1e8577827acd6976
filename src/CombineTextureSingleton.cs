/*
 * Packs the textures of small room objects into one atlas per room slot and remaps each mesh's UVs
 * onto it, so every object in a room shares one generated material. Objects are collected into
 * per-room lists of RoomObjectData, which remember each mesh's original texture and UVs.
 * CombineSmallObjectTexture packs a room's list and rewrites UVs and materials, while the Rest
 * methods write the remembered values back. Adding or moving an object restores, edits the lists
 * and repacks. _SmallobjectDataList is shared scratch: FindSmallObjectData leaves it on the
 * searched room's list and callers then remove by the returned index, so no other lookup may run
 * between the two.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombineTextureSingleton
{
    /// <summary>
    /// Created lazily by instance and set back to null by DesoryInstance.
    /// </summary>
    private static CombineTextureSingleton _instance;

    private int _CurrentObjId = 0;

    /// <summary>
    /// Keyed by room index; each list holds one entry per collected object in collection order,
    /// which is also the order its meshes are packed in.
    /// </summary>
    private Dictionary<int, List<RoomObjectData>> _SmallobjectDataDic;
    /// <summary>
    /// Reassigned by each dictionary lookup, so it only points at the right list until the next
    /// lookup.
    /// </summary>
    private List<RoomObjectData> _SmallobjectDataList;
    /// <summary>
    /// Both arrays have four slots indexed by room index, so RoomPosition values used here must be
    /// 0 to 3; materials are made on first combine, atlases up front.
    /// </summary>
    private Material[] smallObjectMaterial;
    private Texture2D[] meshAtlas;
    private List<Texture2D> textures;
    /// <summary>
    /// uvList, textures and roomMaterialData are rebuilt together for one room and stay parallel:
    /// index i of each describes the same mesh and matches packingResult[i].
    /// </summary>
    private List<Vector2[]> uvList;
    private List<RoomMaterialData> roomMaterialData;

    private Rect[] packingResult;
    private MeshRenderer[] RendererAll;
    private MeshFilter[] MeshFilterAll;

    /// <summary>
    /// Set only by SetFirstCombineStatus; until then AddSmallObjectToCombineTexture ignores new
    /// objects.
    /// </summary>
    private bool bCombined = false;

    private const string SHADER_COLOR_NAME = "_TintColor";

    public struct RoomMaterialData
    {
        /// <summary>
        /// Original texture and UV array, kept so the mesh can be restored after it has been
        /// pointed at the atlas.
        /// </summary>
        public UnityEngine.Texture mainTexture;
        public Vector2[] uv;
        public MeshRenderer render;
        public MeshFilter mesh;
    }

    public struct RoomObjectData
    {
        /// <summary>
        /// Matched against SmallObject.objId to find, move or remove the entry;
        /// UpdateSmallObjectRoomType uses -1 to mean no entry was found.
        /// </summary>
        public int objId;
        public RoomMaterialData[] MaterialData;
    }

    public static CombineTextureSingleton instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CombineTextureSingleton();
                _instance.Initialize();
            }
            return _instance;
        }
    }

    public int CurrentObjId
    {
        get
        {
            // The counter is incremented before it is returned, so the first read gives 1 and no
            // two reads give the same value.
            _CurrentObjId++;
            return _CurrentObjId;
        }
    }

    private void Initialize()
    {
        _SmallobjectDataDic = new Dictionary<int, List<RoomObjectData>>(4);
        textures = new List<Texture2D>(10);
        uvList = new List<Vector2[]>(20);
        roomMaterialData = new List<RoomMaterialData>();
        smallObjectMaterial = new Material[4];
        meshAtlas = new Texture2D[4];
        for (int i = 0; i < 4; i++)
        {
            // The 2x2 size is only a starting point; PackTextures resizes the atlas when a room is
            // combined.
            meshAtlas[i] = new Texture2D(2, 2, TextureFormat.RGB24, false);
        }
        bCombined = false;
    }

    public static bool HaveInstance()
    {
        return _instance != null;
    }

    public static void DesoryInstance()
    {
        _instance.ClearData();
        _instance = null;
    }

    /// <summary>
    /// Leaves the dictionary null, which FindSmallObjectData checks for and answers with -1.
    /// </summary>
    public void ClearData()
    {
        _SmallobjectDataDic.Clear();
        _SmallobjectDataDic = null;
        textures.Clear();
        uvList.Clear();
        roomMaterialData.Clear();
        smallObjectMaterial = null;
        meshAtlas = null;
    }

    public void CollectSmallObject(SmallObject mSmallobject)
    {
        // Objects flagged this way keep their own material and are never collected.
        if (mSmallobject.NeedNotCombineTexture)
            return;

        RoomObjectData data = new RoomObjectData();
        RoomPosition roomType = mSmallobject.currentRoomType;
        int roomIndex = (int)roomType;

        data.objId = mSmallobject.objId;
        RendererAll = mSmallobject.GetComponentsInChildren<MeshRenderer>();
        MeshFilterAll = mSmallobject.GetComponentsInChildren<MeshFilter>();
        // One entry per MeshFilter; if there are more filters than renderers, the extra entries
        // stay default with a null mesh, which the restore and remap loops skip.
        data.MaterialData = new RoomMaterialData[MeshFilterAll.Length];
        // roomData is a struct, so each assignment into MaterialData stores its own copy and the
        // variable can be reused across iterations.
        RoomMaterialData roomData = new RoomMaterialData();

        for (int i = 0; i < MeshFilterAll.Length; i++)
        {
            if (i < RendererAll.Length)
            {
                // Renderer i and filter i are paired only by their position in the two child
                // arrays.
                roomData.mainTexture = RendererAll[i].sharedMaterial.mainTexture;
                roomData.uv = MeshFilterAll[i].mesh.uv;
                roomData.render = RendererAll[i];
                roomData.mesh = MeshFilterAll[i];
                data.MaterialData[i] = roomData;
            }
        }
        CollectSmallObject(roomType, ref data);
    }

    public void CollectSmallObject(RoomPosition roomType, ref RoomObjectData data)
    {
        int roomIndex = (int)roomType;
        _SmallobjectDataList = null;
        // Appends to the room's list, creating it with capacity 20 on first use; duplicate objIds
        // are not checked.
        if (_SmallobjectDataDic.TryGetValue(roomIndex, out _SmallobjectDataList))
            _SmallobjectDataList.Add(data);
        else
            _SmallobjectDataDic.Add(roomIndex, new List<RoomObjectData>(20) { data });
    }

    public void UpdateSmallObjectRoomType(SmallObject mSmallobject, RoomPosition lastRoomType)
    {
        //只有当房间类型发生变化时才能更新
        if (lastRoomType == mSmallobject.currentRoomType)
            return;

        RoomObjectData lastData = new RoomObjectData();
        // Stays -1 if RestOneSmallObjectMaterial finds no entry for the object in the old room.
        lastData.objId = -1;
        // Restores the object's original UVs and texture and copies its stored entry into
        // lastData.
        RestOneSmallObjectMaterial(mSmallobject, lastRoomType, ref lastData);

        //删除以前房间里的小物件纹理数据
        int lastIndex = FindSmallObjectData(mSmallobject.objId, (int)lastRoomType);
        // RemoveAt works on the old room's list because FindSmallObjectData has just left
        // _SmallobjectDataList pointing at it.
        if (lastIndex >= 0)
            _SmallobjectDataList.RemoveAt(lastIndex);

        //收集小物件纹理数据 如果没找到原来的纹理信息则收集新信息
        if (lastData.objId < 0)
            CollectSmallObject(mSmallobject);
        else
            CollectSmallObject(mSmallobject.currentRoomType, ref lastData);
        
        //属性了纹理 合图
        CombineSmallObjectTexture(mSmallobject.currentRoomType);
    }

    /// <summary>
    /// Only drops the stored entry; the meshes keep the atlas material and UVs and the room is not
    /// repacked.
    /// </summary>
    public void RemoveSmallObject(SmallObject mSmallobject)
    {
        int index = FindSmallObjectData(mSmallobject.objId, (int)mSmallobject.currentRoomType);
        if (index >= 0)
            _SmallobjectDataList.RemoveAt(index);
    }

    public void CombineTexture(RoomPosition roomType)
    {
        CombineSmallObjectTexture(roomType);
    }
    /// <summary>
    /// 还原纹理
    /// 增加新小物件时需要还原原来的小物件 小物件切换房间时 需要还原以前房间的小物件
    /// </summary>
    /// <param name="roomType">需要还原这个房间所有小物件的纹理</param>
    public void RestCombineTexture(RoomPosition roomType)
    {
        RoomMaterialData roomMaterData;
        int roomIndex = (int)roomType;
        _SmallobjectDataList = null;
        if (!_SmallobjectDataDic.TryGetValue(roomIndex, out _SmallobjectDataList))
            return;
        foreach (RoomObjectData roomObjData in _SmallobjectDataList)
        {
            for (int i = 0; i < roomObjData.MaterialData.Length; i++)
            {
                roomMaterData = roomObjData.MaterialData[i];
                if (roomMaterData.mesh == null)
                    continue;
                // Puts back the UV array captured when the object was collected.
                roomMaterData.mesh.sharedMesh.uv = roomMaterData.uv;
                // Uses render.material, so the original texture goes onto the renderer's own
                // material instance rather than the shared one.
                roomMaterData.render.material.mainTexture = roomMaterData.mainTexture;
            }
        }
    }
    /// <summary>
    /// 添加新的小物件
    /// 
    /// 如果还没有合图 则会在第一次合图的时候添加 后续事件才会进入函数体
    /// </summary>
    /// <param name="mSmallobject">小物件</param>
    public void AddSmallObjectToCombineTexture(SmallObject mSmallobject)
    {
        if (!bCombined)
            return;
        RoomPosition roomTpye = mSmallobject.currentRoomType;
        // Restores every object in the room, collects the new one, then repacks the whole room.
        RestCombineTexture(roomTpye);
        CollectSmallObject(mSmallobject);
        CombineSmallObjectTexture(roomTpye);
    }

    public void SetFirstCombineStatus()
    {
        bCombined = true;
    }

    public bool GetFirstCombineStatus()
    {
        return bCombined;
    }

    private void CombineSmallObjectTexture(RoomPosition roomType)
    {
        int roomIndex = (int)roomType;
        _SmallobjectDataList = null;
        if (!_SmallobjectDataDic.TryGetValue(roomIndex, out _SmallobjectDataList))
            return;
        // The three lists are cleared and refilled in one pass so that index i lines up across
        // them and with the textures handed to PackTextures.
        uvList.Clear();
        textures.Clear();
        roomMaterialData.Clear();

        //装载小物件纹理资源
        RoomMaterialData roomMaterData;
        foreach (RoomObjectData roomObjData in _SmallobjectDataList)
        {
            for (int i = 0; i < roomObjData.MaterialData.Length; i++)
            {
                roomMaterData = roomObjData.MaterialData[i];
                uvList.Add(roomMaterData.uv);
                // A main texture that is not a Texture2D becomes a null entry here, still taking
                // its index.
                textures.Add(roomMaterData.mainTexture as Texture2D);
                roomMaterialData.Add(roomMaterData);
            }
        }
        
        //初始化材质 小物件所在的房间类型没有改变不需要初始化
        if (smallObjectMaterial[roomIndex] == null)
        {
            // Made once per room slot with the AR/SimpleUnilt shader and reused on later repacks
            // of that room.
            InitSmallObjectMaterial(roomIndex);

            //还需要赋给新材质球颜色
            if (roomMaterialData.Count > 0)
            {
                Color color = Color.white;
                // The tint kept is from the last renderer in list order whose material has
                // _TintColor; it stays white if none has it.
                for (int i = 0; i < roomMaterialData.Count; i++)
                {
                    roomMaterData = roomMaterialData[i];
                    if (roomMaterData.render == null)
                        continue;
                    Material material = roomMaterData.render.sharedMaterial;
                    if (material.HasProperty(SHADER_COLOR_NAME))
                    {
                        color = material.GetColor(SHADER_COLOR_NAME);
                    }
                }
                // Runs only when the room's material is first created, so tints of objects added
                // later are not reapplied.
                ARTools.ColorTools.TrySetColorButAlpha(smallObjectMaterial[roomIndex], SHADER_COLOR_NAME, color);
            }
        }

        // Padding 0, maximum atlas size 1024, and the atlas is made no longer readable; the
        // returned rects are in 0–1 UV space, one per input texture in order.
        packingResult = meshAtlas[roomIndex].PackTextures(textures.ToArray(), 0, 1024, true);
        smallObjectMaterial[roomIndex].mainTexture = meshAtlas[roomIndex];

        //根据合图数据修改 uv坐标
        for (int i = 0; i < uvList.Count; i++)
        {
            RoomMaterialData tempData = roomMaterialData[i];
            // Entries with a null mesh still take a slot in the atlas, which keeps the indices
            // aligned with packingResult; they have no uv to remap.
            if (tempData.mesh == null)
                continue;
            int j = 0;
            Vector2[] uvs = new Vector2[uvList[i].Length];
            foreach (Vector2 uv in uvList[i])
            {
                // Maps each original UV into its texture's rect: with xMin 0.5, xMax 1 and uv.x
                // 0.5 the new x is 0.75. Mathf.Lerp clamps t, so UVs outside 0–1 end up on the
                // rect's edges.
                uvs[j].x = Mathf.Lerp(packingResult[i].xMin, packingResult[i].xMax, uv.x);
                uvs[j].y = Mathf.Lerp(packingResult[i].yMin, packingResult[i].yMax, uv.y);
                j++;
            }
            RoomMaterialData materData = roomMaterialData[i];
            // Every renderer in the room gets the same material, whose main texture is the room's
            // atlas.
            materData.render.material = smallObjectMaterial[roomIndex];
            // Written to sharedMesh; the stored entry still holds the original UVs that the Rest
            // methods write back.
            roomMaterialData[i].mesh.sharedMesh.uv = uvs;
        }
    }

    /// <summary>
    /// Returns the object's index in the room's list, or -1 when the dictionary is null, the room
    /// has no list or the id is absent, and leaves _SmallobjectDataList on that room's list for the
    /// caller.
    /// </summary>
    private int FindSmallObjectData(int objId, int roomIndex)
    {
        if (_SmallobjectDataDic == null)
            return -1;
        _SmallobjectDataList = null;
        if (_SmallobjectDataDic.TryGetValue(roomIndex, out _SmallobjectDataList))
        {
            for (int i = 0; i < _SmallobjectDataList.Count; i++)
            {
                if (objId == _SmallobjectDataList[i].objId)
                    return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Restores every stored mesh of the matching entry in lastRoomType and copies that entry out
    /// through mRoomObjectData; if several entries share the objId, the last one is copied.
    /// </summary>
    private void RestOneSmallObjectMaterial(SmallObject mSmallobject, RoomPosition lastRoomType, ref RoomObjectData mRoomObjectData)
    {
        int roomIndex = (int)lastRoomType;
        if (!_SmallobjectDataDic.TryGetValue(roomIndex, out _SmallobjectDataList))
            return;
        foreach (RoomObjectData roomObjData in _SmallobjectDataList)
        {
            if (mSmallobject.objId == roomObjData.objId)
            {
                RoomMaterialData roomMaterData;
                for (int i = 0; i < roomObjData.MaterialData.Length; i++)
                {
                    roomMaterData = roomObjData.MaterialData[i];
                    if (roomMaterData.mesh == null)
                        continue;
                    roomMaterData.mesh.sharedMesh.uv = roomMaterData.uv;
                    roomMaterData.render.material.mainTexture = roomMaterData.mainTexture;
                }
                mRoomObjectData = roomObjData;
            }
        }
    }

    private void InitSmallObjectMaterial(int Index)
    {
        smallObjectMaterial[Index] = new Material(Shader.Find("AR/SimpleUnilt"));
    }
}
