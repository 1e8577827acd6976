using System;
using System.Reflection;
using UnityEngine;
using UnityEditor;
using EasyEditor;

public class SmallObjectCreator : MonoBehaviour
{
    //-------------------Designers---------------------// 
    [Inspector(group = "Designers Settings")]
    [Comment("Drag the models you want to create a small object with and specify the name and the size.")]
    [SerializeField] private ModelAndSize[] modelList;

    private SmallObject smallObject;
    private ModelAndSize modelAndSize;
    private GameObject model;
    private BoxCollider boxCollider;

    //-------------------Programmers---------------------// 

    [Inspector(group = "Programmers Settings")]
    [SerializeField] private SmallObject smallObjectPrefab;


    [Inspector(group = "Designers Settings")]
    private void CreateSmallObject()
    {
        foreach (ModelAndSize modelData in modelList)
        {
            // Each pass overwrites these shared fields, so the helper calls below must run in this
            // order: the collider needs the model, and the raycaster needs the collider.
            modelAndSize = modelData;

            // Set up the empty parent object
            smallObject = Instantiate(smallObjectPrefab);
            SetUpParentObject();

            // Set up the little models
            PositionModel();

            // Set up the small object model so it fits the raycaster
            SetUpCollider();

            //  Position the raycasters at the bottom of the model 
            SetUpRaycaster();
        }
    }

    // Set the empty parent object name and the enum 
    private void SetUpParentObject()
    {
        // Several entries with the same type get the same object name.
        smallObject.name = modelAndSize.type.ToString();
        // The private field is looked up by its name; if it is renamed, GetField returns null and
        // SetValue throws.
        FieldInfo fieldInfo = typeof(SmallObject).GetField("_smallObjectType",
                                          BindingFlags.NonPublic | BindingFlags.Instance);
        // Set the type of the small object
        fieldInfo.SetValue(smallObject, modelAndSize.type);
    }

    // Set up the small object model
    private void PositionModel()
    {
        model = Instantiate(modelAndSize.model);
        ModelSkin modelSkin = smallObject.GetComponentInChildren<ModelSkin>();
        // The parent is set first, then the world pose is copied, so the model sits exactly on
        // ModelSkin.
        model.transform.parent = modelSkin.transform;
        model.transform.position = modelSkin.transform.position;
        model.transform.rotation = modelSkin.transform.rotation;
    }

    // Set up the small object model so it fits the raycaster
    private void SetUpCollider()
    {
        // First add the collision collider component
        model.AddComponent<SOCollisionCollider>();

        // Set up the box collider
        boxCollider = model.AddComponent<BoxCollider>();
        // Mesh bounds are in the model's local space, so the collider wraps the mesh. The model's
        // root needs a MeshFilter.
        boxCollider.size = model.GetComponent<MeshFilter>().sharedMesh.bounds.size;
        boxCollider.center = model.GetComponent<MeshFilter>().sharedMesh.bounds.center;

    }
    //Position the raycasters at the bottom of the model 
    private void SetUpRaycaster()
    {
        SORaycaster raycaster = smallObject.GetComponentInChildren<SORaycaster>();
        // The bounds are in world space, so the raycaster goes to the bottom of the model wherever
        // the model sits. For example, a world center of (0,0.7,0) and extents.y of 0.5 give (0,0.2,0).
        raycaster.transform.position = boxCollider.bounds.center - Vector3.up * boxCollider.bounds.extents.y;
    }

    [Serializable]
    private class ModelAndSize
    {
        public GameObject model;
        public Size size;

        public SmallObjectType type = SmallObjectType.Bread;
    }
}
