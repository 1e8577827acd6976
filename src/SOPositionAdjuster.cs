/*
 * Keeps named presets of local position, rotation and scale for a small object, keyed by string
 * id, so a receiver can make the object sit a set way. At runtime SetSOPosition looks up an id and
 * applies its preset. In the editor, newId drives three inspector buttons that preview, capture or
 * delete the preset for that id. Capturing reads the object's current local transform, so the
 * object must first be posed by hand under its parent.
 */
using System.Collections.Generic;
using EasyEditor;
using UnityEngine;

/// <summary>
/// Use this to store position rotation and scale adjustment for a particular small object
/// that one wants to appear in a particular manner on a small object receiver.
/// </summary>
public class SOPositionAdjuster : MonoBehaviour 
{

    [Inspector(group = "List of Adjustments", groupDescription = "Some furnitures, shelves etc... can get a custom positioning of the Small Object through an id.")]
    [ReadOnly]
    [SerializeField]
    public List<Adjustment> adjustments = new List<Adjustment>();

    [Inspector(group = "Create/Modify/Remove adjustment", groupDescription = "Create or modify an adjustment by : \n1 - entering a new or existing id\n2 - Setting the position of your small object in the scene.\n3 - Click on Create/Modify adjustment.\nYou can remove an adjustment by inputing its id and clicking on 'Remove'.")]
    [Message("All of this cannot be done at runtime.", messageType = MessageType.Warning)]
    public string newId = string.Empty;


    /// <summary>
    /// Use this from the script that wants to set an adjustement.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool SetSOPosition(string id)
    {
        // Returns false and leaves the transform untouched when no preset has this id.
        bool isThereAnAdjustment = false;
        Adjustment adjustment = GetAdjustment(id);
        if(adjustment != null)
        {
            isThereAnAdjustment = true;
            transform.localPosition = adjustment.localPosition;
            // Rotation is stored as Euler angles and turned back into a quaternion here.
            transform.localRotation = Quaternion.Euler(adjustment.localRotation);
            transform.localScale = adjustment.localScale;
        }

        return isThereAnAdjustment;
    }
        

    /// <summary>
    /// Previews the preset named by newId, with the same steps as SetSOPosition but without a
    /// result.
    /// </summary>
    [Inspector(group = "Create/Modify/Remove adjustment")]
    public void SetPositionEditor()
    {
        Adjustment adjustment = GetAdjustment(newId);
        if (adjustment != null)
        {
            transform.localPosition = adjustment.localPosition;
            transform.localRotation = Quaternion.Euler(adjustment.localRotation);
            transform.localScale = adjustment.localScale;
        }
    }

    [Inspector(group = "Create/Modify/Remove adjustment")]
    private void AddModifyAdjustment()
    {
        Adjustment adjustment = GetAdjustment(newId);
        // Looking the id up first keeps ids unique: an existing id is overwritten instead of being
        // added twice.
        if (adjustment == null)
        {
            adjustment = new Adjustment(newId, transform.localPosition, transform.localRotation.eulerAngles, transform.localScale);
            adjustments.Add(adjustment);
        }
        else
        {
            adjustment.localPosition = transform.localPosition;
            // eulerAngles may give different numbers than were typed in the inspector, while
            // describing the same rotation.
            adjustment.localRotation = transform.localRotation.eulerAngles;
            adjustment.localScale = transform.localScale;
        }

    }

    [Inspector(group = "Create/Modify/Remove adjustment")]
    private void Remove()
    {
        Adjustment adjustment = GetAdjustment(newId);
        if(adjustment != null)
        {
            adjustments.Remove(adjustment);
        }
    }

    /// <summary>
    /// Linear search that returns the first preset whose id matches exactly, or null.
    /// </summary>
    public Adjustment GetAdjustment(string id)
    {
        Adjustment adjustment = null;

        for (int i = 0; i < adjustments.Count; i++)
        {
            if (adjustments[i].id == id)
            {
                adjustment = adjustments[i];
                break;
            }
        }

        return adjustment;
    }


    /// <summary>
    /// Serializable so Unity saves the adjustments list with the component.
    /// </summary>
    [System.Serializable]
    public class Adjustment
    {
        public string id;
        public Vector3 localPosition;
        public Vector3 localRotation;
        public Vector3 localScale;


        public Adjustment(string id, Vector3 localPosition, Vector3 localRotation, Vector3 localScale)
        {
            this.id = id;
            this.localPosition = localPosition;
            this.localRotation = localRotation;
            this.localScale = localScale;
        }
    }
}
