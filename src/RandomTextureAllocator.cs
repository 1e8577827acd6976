/*
 * Caches this object's renderer material in Awake; each AllocateRandomTexture call assigns it a
 * texture picked at random from texturesList.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomTextureAllocator : MonoBehaviour {

    public List<Texture2D> texturesList;
    private Material mat;
    private void Awake()
    {
        mat = GetComponent<Renderer>().material;
    }
    public void AllocateRandomTexture()
    {
        mat.mainTexture = texturesList[Random.Range(0,texturesList.Count)];
    }
}
