/*
 * A lamp whose open and closed states light or darken two renderers through their
 * "_TintableColor". The off color is fully transparent black. Initialization turns it off without
 * sound.
 */
using UnityEngine;

public class ToggableLamp : ToggableFurniture
{
    [SerializeField]
    private Renderer m_rendererLampLight, m_rendererSpotLight;
    private HouseObjectSoundPlayer m_soundPlayer;

    private Color spotOnColor, lampOnColor, offColor;

    protected override void InitializeInternal()
    {
        m_soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        m_soundPlayer.Initialize();

        // The colors must be set before TurnOff(false), which applies offColor during
        // initialization.
        spotOnColor = new Color(1.0f, 0.906f, 0.719f, 1.0f);
        lampOnColor = new Color(0.1f, 0.0f, 0.5f, 0.5f);
        offColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        TurnOff(false);
    }

    protected override void Open(bool immediatly = false)
    {
        // An immediate change passes playSound false, so it stays silent.
        TurnOn(!immediatly);
    }

    protected override void Close(bool immediatly = false)
    {
        TurnOff(!immediatly);
    }

    /// <summary>
    /// Open and Close both click: the same clip plays on switching on and off, but not when a saved
    /// state is set at once.
    /// </summary>
    private void TurnOn(bool playSound = true)
    {
        if (playSound)
        {
            m_soundPlayer.Play("SO_F@Lamp");
        }

        m_rendererSpotLight.material.SetColor("_TintableColor", spotOnColor);
        m_rendererLampLight.material.SetColor("_TintableColor", lampOnColor);
    }

    private void TurnOff(bool playSound = true)
    {
        m_rendererSpotLight.material.SetColor("_TintableColor", offColor);
        m_rendererLampLight.material.SetColor("_TintableColor", offColor);
        if (playSound)
        {
            m_soundPlayer.Play("SO_F@Lamp");
        }      
    }
}
