/// <summary>
/// A scene UI that shows the camera scan: the texture extraction panel and the flip camera button.
/// </summary>
public interface IScanUI
{
    ExtractTexturePanelUI GetExtractTexturePanel();
    void SetFlipCameraButtonVisible(bool visible = true);
}
