/*
 * Shows the ghost shader while the furniture model is raised and restores the original shader
 * before lowering it. It also relays the skin's unraise-completion event as OnUnraised. Initialize
 * needs a GhostShader among the children.
 */
using System;
using UnityEngine;

public class GridFurnitureModel : GridObjectModel
{
    /// <summary>
    /// The empty default delegate lets OnUnraised() be invoked with no subscribers.
    /// </summary>
    public event Action OnUnraised = delegate { };

    #region Private Methods
    public override void Initialize()
    {
        base.Initialize();
        ghostShader = GetComponentInChildren<GhostShader>();
        ghostShader.Initialize();
        ModelSkin.OnUnraised += SendOnUnraisedEvent;
    }

    public void UpdateOriginalShader()
    {
        ghostShader.UpdateOriginalShaders();
    }

    public override void RaiseModel(float height = -1)
    {
        // -1 selects 0.6; an amplitude of 0 means the raised furniture does not float.
        ModelSkin.RaiseModel(height != -1 ? height : raiseHeight, floatAmplitude);
        SetTransparentShader();
    }

    public override void UnraiseModel()
    {
        SetOriginalShader();
        ModelSkin.UnraiseModel();
    }

    private void SendOnUnraisedEvent()
    {
        OnUnraised();
    }

    #endregion
    
    public void SetTransparentShader()
    {
        ghostShader.SetTransparentShader();
    }

    public void SetOriginalShader()
    {
        ghostShader.SetOriginalShader();
        // The light value is reapplied once the original shaders are back.
        UpdateLightValue();
    }
    #region Fields
    private GhostShader ghostShader;

    private const float raiseHeight = .6f;
    private const float floatAmplitude = 0f;
    #endregion
}
