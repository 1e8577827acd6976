/*
 * An editor tool that builds one animal or furniture object per modelList entry. It instantiates
 * the template prefab, adds the grid and savable components, and fits the model, raycaster,
 * dragger, position marker and shadow to the entry's tile size. CreateFurniture and CreateAnimal
 * set the shared fields that every build step reads, so the steps only make sense inside those
 * loops, in the order CreateStandardGridObject gives. Private fields of GridObject, GhostShader,
 * PositionMarker and DPDrag are written through reflection, so their names must stay as written
 * here. Dragger children become colliders based on their names.
 */
using System;
using System.Reflection;
using ZenvoRix;
using EasyEditor;
using UnityEngine;

public class GridObjectCreator : MonoBehaviour
{
    [Inspector(group = "Designer Settings")]
    [Comment("Drag the models you want to create animal or furniture with and specify the name and the size.")]
    [SerializeField]
    ModelAndSize[] modelList;

    [Inspector(group = "Programmer Settings")]
    public GameObject gridObjectPrefab;
    [Inspector(rendererType = "InlineClassRenderer")]
    public TileVisualizer tileVisualizer;

    /// <summary>
    /// Chooses the model component, the z offset formula and whether a ghost shader is added.
    /// </summary>
    private enum ObjectType
    {
        Animal,
        Furniture
    };

    private GridObject newGridObject;
    private ModelAndSize model;
    private Bounds modelBounds;
    private GameObject modelInstance;
    private ObjectType objectType;
    private GameObject shadow;

    /// <summary>
    /// Each entry yields a FurnitureOnGrid with SavableFurniture, named after the entry.
    /// </summary>
    [Inspector(group = "Designer Settings")]
    void CreateFurniture()
    {
        objectType = ObjectType.Furniture;
        foreach (ModelAndSize modelTMP in modelList)
        {
            model = modelTMP;
            newGridObject = (Instantiate(gridObjectPrefab) as GameObject).AddComponent<FurnitureOnGrid>();
            newGridObject.gameObject.AddComponent<SavableFurniture>();
            newGridObject.gameObject.name = model.name;
            shadow = modelTMP.shadow;

            CreateStandardGridObject();
        }
    }

    [Inspector(group = "Designer Settings")]
    void CreateAnimal()
    {
        objectType = ObjectType.Animal;

        foreach (ModelAndSize modelTMP in modelList)
        {
            model = modelTMP;
            newGridObject = (Instantiate(gridObjectPrefab) as GameObject).AddComponent<AnimalOnGrid>();
            newGridObject.gameObject.AddComponent<SavableAnimal>();
            newGridObject.gameObject.name = model.name;
            shadow = modelTMP.shadow;

            CreateStandardGridObject();
        }
    }

    void CreateStandardGridObject()
    {
        SetSize();
        BuildModel();
        PlaceRaycaster();
        BuildDragger();
        BuildPositionMarker();
        BuildShadow();
    }

    void SetSize()
    {
        // Writes the entry's size into GridObject's private _size field by name.
        FieldInfo sizeField = typeof(GridObject).GetField("_size", BindingFlags.Instance | BindingFlags.NonPublic);
        sizeField.SetValue(newGridObject, model.size);
    }

    /// <summary>
    /// Replaces the GridObjectModelReference marker with the matching model component, then
    /// instantiates the mesh, measures its world bounds and offsets it inside the model object.
    /// </summary>
    void BuildModel()
    {
        GameObject ModelGameObject = newGridObject.GetComponentInChildren<GridObjectModelReference>().gameObject;
        // The marker is removed once its GameObject has been found.
        DestroyImmediate(newGridObject.GetComponentInChildren<GridObjectModelReference>());
        GridObjectModel gridObjectModel;

        if (objectType == ObjectType.Animal)
        {
            gridObjectModel = ModelGameObject.AddComponent<GridAnimalModel>();
        }
        else
        {
            gridObjectModel = ModelGameObject.AddComponent<GridFurnitureModel>();
        }

        // Shifts the model object left by half the size; for size 2 it sits at x -1.
        gridObjectModel.transform.localPosition = new Vector3(-model.size * .5f, 0f, 0f);

        modelInstance = Instantiate(model.model) as GameObject;

        // The bounds start as a zero-size box at the instance's pivot, so the pivot is always
        // inside the final bounds.
        modelBounds = new Bounds(modelInstance.transform.position, Vector3.zero);
        foreach (Renderer r in modelInstance.GetComponentsInChildren<Renderer>())
        {
            // Skinned renderers are baked into a temporary mesh so their posed shape is measured;
            // the temporary mesh and object are destroyed right after.
            if (r is SkinnedMeshRenderer)
            {
                SkinnedMeshRenderer skin = (SkinnedMeshRenderer)r;
                GameObject newGameObject = GetUnskinnedGameObject(skin);
                modelBounds.Encapsulate(newGameObject.GetComponent<Renderer>().bounds);
                DestroyImmediate(newGameObject.GetComponent<MeshFilter>().sharedMesh);
                DestroyImmediate(newGameObject);
            }
            else {
                modelBounds.Encapsulate(r.bounds);
            }
        }

        Vector3 boundsCenterMinusPosition = modelBounds.center - modelInstance.transform.position;
        Vector3 localPosition;

        // Example with tile width 1, size 2 and a bounds centre 0.1 right of the pivot: x = 0.5 *
        // 1 * 2 + 0.1 = 1.1. With extents.y 0.5 and a centre 0.5 above the pivot, y = 0, which
        // puts the bottom of the bounds at the parent's height. Animals offset z by half the tile
        // depth; furniture offsets z by its own extents.
        if (objectType == ObjectType.Animal)
        {
            localPosition =
            (0.5f * tileVisualizer.Bounds.size.x * model.size + boundsCenterMinusPosition.x) * Vector3.right //centering on x
            - (0.5f * tileVisualizer.Bounds.size.z - boundsCenterMinusPosition.z) * Vector3.forward //not doing this for squared prefab
            + (modelBounds.extents.y - boundsCenterMinusPosition.y) * Vector3.up; //not letting the object go through the ground
        }
        else
        {
            localPosition =
                (0.5f * tileVisualizer.Bounds.size.x * model.size + boundsCenterMinusPosition.x) * Vector3.right //centering on x
                - (modelBounds.extents.z - boundsCenterMinusPosition.z) * Vector3.forward //not doing this for squared prefab
                + (modelBounds.extents.y - boundsCenterMinusPosition.y) * Vector3.up; //not letting the object go through the ground
        }

        modelInstance.transform.parent = gridObjectModel.transform;
        modelInstance.transform.localPosition = localPosition;
        // Rotated 180 degrees around Y after the offset is set, so the model faces the other way
        // from how it was imported; the turn puts the bounds centre's x and z offsets on the other
        // side of the pivot, which the offsets above allow for.
        modelInstance.transform.rotation = Quaternion.Euler(0f, 180f, 0f);        
        

        modelInstance.AddComponent<ModelSkin>();       
        // Kinematic, so the body moves only through transform changes and not through physics
        // forces or gravity.
        Rigidbody rb = modelInstance.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = true;

        // Only furniture gets a ghost shader, matching the GridFurnitureModel added above.
        if (objectType == ObjectType.Furniture)
        {
            AddGhostShader();
        }
    }

    /// <summary>
    /// BakeMesh captures the current pose. The object takes the skin's position and rotation so its
    /// renderer bounds land in world space, and the caller destroys both the mesh and the object.
    /// </summary>
    GameObject GetUnskinnedGameObject(SkinnedMeshRenderer skinRenderer)
    {
        Mesh mesh = new Mesh();
        skinRenderer.BakeMesh(mesh);

        mesh.RecalculateBounds();

        GameObject newGameObject = new GameObject();
        newGameObject.transform.position = skinRenderer.transform.position;
        newGameObject.transform.rotation = skinRenderer.transform.rotation;

        newGameObject.AddComponent<MeshFilter>().mesh = mesh;
        newGameObject.AddComponent<MeshRenderer>();

        return newGameObject;
    }

    void AddGhostShader()
    {
        GhostShader ghostShaderScript = modelInstance.AddComponent<GhostShader>();

        FieldInfo ghostShaderField = typeof(GhostShader).GetField("shader", BindingFlags.Instance | BindingFlags.NonPublic);
        // The ghost shader is looked up by name; Shader.Find returns null when no shader of that
        // name is loaded.
        ghostShaderField.SetValue(ghostShaderScript, Shader.Find("AR/GhostShader"));
    }

    void PlaceRaycaster()
    {
        GridRaycaster raycaster = newGridObject.GetComponentInChildren<GridRaycaster>();
        // The raycaster uses fixed offsets from the object's origin, whatever the size.
        raycaster.transform.position = newGridObject.transform.position
            + 0.25f * Vector3.right //centering on x
            - 0.5f * Vector3.forward //centering on z
            + 0.3f * Vector3.up; //raising above the surface
    }

    void BuildPositionMarker()
    {
        PositionMarker positionMarker = newGridObject.GetComponentInChildren<PositionMarker>();

        FieldInfo markerSizeField = typeof(PositionMarker).GetField("markerSize", BindingFlags.Instance | BindingFlags.NonPublic);
        // The marker's private markerSize field takes the entry's tile size.
        markerSizeField.SetValue(positionMarker, model.size);
    }

    /// <summary>
    /// Parents a copy of the shadow prefab under the CurrentPosition child, centred on x across all
    /// tiles and on z over the first tile row, 0.025 above the surface.
    /// </summary>
    void BuildShadow()
    {
        GameObject shadowGO = GameObject.Instantiate(shadow);
        shadowGO.transform.parent = newGridObject.GetComponentInChildren<CurrentPosition>().transform;
        Vector3 localPosition =
            0.5f * tileVisualizer.Bounds.size.x * model.size * Vector3.right //centering on x
            + 0.025f * Vector3.up //raising above the surface
            - 0.5f * tileVisualizer.Bounds.size.z * Vector3.forward; //raising shadow to the center of the tile
        shadowGO.transform.localPosition = localPosition;
    }

    private void BuildDragger()
    {
        GridObjectDragger dragger = newGridObject.GetComponentInChildren<GridObjectDragger>();
        // Centres the dragger at half the size along x.
        dragger.transform.localPosition = new Vector3(model.size * .5f, 0f, 0f);

        Transform[] children = dragger.GetComponentsInChildren<Transform>();
        foreach (Transform childTransform in children)
        {
            if(childTransform == dragger.transform)
            {
                continue;
            }
            SetLayer(childTransform);
            SetCollider(childTransform);
        }

        // The receivers are gathered after SetCollider has added them, so this must follow the
        // loop above.
        DPDrag drag = dragger.GetComponent<DPDrag>();
        DPRaycastReceiver[] touchReceivers = dragger.GetComponentsInChildren<DPRaycastReceiver>();

        FieldInfo touchReceiversField = typeof(DPDrag).GetField("touchReceivers", BindingFlags.Instance | BindingFlags.NonPublic);
        touchReceiversField.SetValue(drag, touchReceivers);
    }

    /// <summary>
    /// A name with drag only goes to PureInteractable, both to Interactable, collider only to
    /// Collision; a name matching neither keeps its layer.
    /// </summary>
    void SetLayer(Transform transform)
    {
        if (!IsCollisionCollider(transform.name) && IsDragCollider(transform.name))
        {
            transform.gameObject.layer = LayerMask.NameToLayer("PureInteractable");
        }
        else if (IsCollisionCollider(transform.name) && IsDragCollider(transform.name))
        {
            transform.gameObject.layer = LayerMask.NameToLayer("Interactable");
        }
        else if (IsCollisionCollider(transform.name) && !IsDragCollider(transform.name))
        {
            transform.gameObject.layer = LayerMask.NameToLayer("Collision");
        }
    }

    /// <summary>
    /// Collider only gives a solid box and a collision marker, drag only gives a trigger box and a
    /// raycast receiver, and both give a solid box with both components. The box is added while the
    /// MeshFilter still exists, so Unity fits it to the mesh before the Renderer and MeshFilter are
    /// removed.
    /// </summary>
    void SetCollider(Transform transform)
    {
        bool removeChildRenderers = false;

        if (IsCollisionCollider(transform.name) && !IsDragCollider(transform.name))
        {
            removeChildRenderers = true;
            transform.gameObject.AddComponent<BoxCollider>().isTrigger = false;
            transform.gameObject.AddComponent<GridObjectCollisionCollider>();
        }
        else if (IsDragCollider(transform.name) && !IsCollisionCollider(transform.name))
        {
            removeChildRenderers = true;
            transform.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            transform.gameObject.AddComponent<DPRaycastReceiver>();
        }
        else if (IsCollisionCollider(transform.name) && IsDragCollider(transform.name))
        {
            removeChildRenderers = true;
            transform.gameObject.AddComponent<BoxCollider>().isTrigger = false;
            transform.gameObject.AddComponent<DPRaycastReceiver>();
            transform.gameObject.AddComponent<GridObjectCollisionCollider>();
        }

        if(removeChildRenderers)
        {
            transform.gameObject.AddComponent<LayerController>();
            DestroyImmediate(transform.GetComponent<Renderer>());
            DestroyImmediate(transform.GetComponent<MeshFilter>());
        }
    }

    bool IsDragCollider(string name)
    {
        // Matches drag or Drag anywhere in the name, so a name such as DragCollider matches both
        // this and IsCollisionCollider.
        return name.Contains("drag") || name.Contains("Drag");
    }

    bool IsCollisionCollider(string name)
    {
        return name.Contains("collider") || name.Contains("Collider");
    }

    #region Serializable class
    [Serializable]
    class ModelAndSize
    {
        public string name = "new object";
        public GameObject model;
        public GameObject shadow;
        public int size = 1;
    }
    #endregion
}
