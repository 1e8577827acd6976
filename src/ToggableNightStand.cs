/*
 * A night stand light: opening tints two renderers through "_TintableColor" and closing sets them
 * to transparent black. Each change plays a click, whatever the immediatly flag is. Initialization
 * turns it off without sound.
 */
using UnityEngine;

public class ToggableNightStand : ToggableFurniture
{
    [SerializeField]
    private Renderer m_rendererLampLight, m_rendererSpotLight;
    private HouseObjectSoundPlayer soundPlayer;

    private Color spotOnColor, lampOnColor, offColor;

    protected override void InitializeInternal()
    {
        soundPlayer = GetComponent<HouseObjectSoundPlayer>();
        soundPlayer.Initialize();

        spotOnColor = new Color(1.0f, 0.906f, 0.719f, 1.0f);
        lampOnColor = new Color(0.1f, 0.0f, 0.5f, 0.5f);
        offColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        // Runs after the colors and sound player are set, since it uses both.
        TurnOff(false);
    }

    protected override void Open(bool immediatly = false)
    {
        TurnOn();
    }

    protected override void Close(bool immediatly = false)
    {
        TurnOff();
    }

    private void TurnOn()
    {
        m_rendererSpotLight.material.SetColor("_TintableColor", spotOnColor);
        m_rendererLampLight.material.SetColor("_TintableColor", lampOnColor);

        soundPlayer.Play("SO_F@Lamp");
    }

    private void TurnOff(bool playSound = true)
    {
        m_rendererSpotLight.material.SetColor("_TintableColor", offColor);
        m_rendererLampLight.material.SetColor("_TintableColor", offColor);

        if (playSound)
        {
            soundPlayer.Play("SO_F@Lamp");
        }
    }
}
