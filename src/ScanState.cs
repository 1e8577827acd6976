/// <summary>
/// States of ScanHandler: Deactivated, Tracking while the camera searches, ExtractingTexture for a
/// customizable card, and FollowingARTarget once the card's model is shown.
/// </summary>
public enum ScanState
{
    Deactivated,
    Tracking,
    ExtractingTexture,
    FollowingARTarget
}
