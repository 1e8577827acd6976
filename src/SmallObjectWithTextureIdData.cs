/*
 * Small-object data with one added integer texture index, which SavableSOWithTextureId fills from
 * RandomMaterialAttacher. ToString lists the base fields followed by that index.
 */
using System;
using UnityEngine;

[Serializable]
public class SmallObjectWithTextureIdData : SmallObjectData
{
    public int TextureId;

    public SmallObjectWithTextureIdData() {}

    public override string ToString()
    {
        return string.Format("[SmallObjectWithTextureIdData: TransformParentId={0}, SmallObjectType={1}, LocalPosition={2}, LocalRotation={3}, HolderId={4}, TextureId={5}]", TransformParentId, SmallObjectType, LocalPosition, LocalRotation, HolderId, TextureId);
    }
}
