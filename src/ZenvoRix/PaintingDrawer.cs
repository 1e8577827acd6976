/*
 * Turns a ray into paint on one or more Painting surfaces. Subclasses build a ray from their input
 * and call OnPaintingStart, OnPainting and OnPaintingEnd with a touch id. Each call raycasts to
 * gather the paintings under the ray with their pixel positions, then starts, continues or stops
 * strokes on them. Touch ids are claimed through PaintingDrawerManager so that one drawer at a
 * time paints with an id, and lasttouchedPaintings carries across calls which paintings already
 * have an open stroke. When a multi-texture quality is set, extra rays around the centre let one
 * stamp span neighbouring paintings.
 */
using System;
using System.Collections.Generic;
using EasyEditor;
using UnityEngine;

namespace ZenvoRix
{
    public class PaintingDrawer : MonoBehaviour
    {
        [SerializeField]
        private PaintProperties paintProperties;
        [SerializeField]
        private MultiTextureQuality multiTextureQuality;
        [SerializeField]
        private LayerMask raycastMask;
        [SerializeField]
        private bool initializeOnAwake = true;

        /// <summary>
        /// Paintings that had an open stroke from this drawer after the previous call; each handler
        /// stops the ones no longer under the ray and prunes them at the end.
        /// </summary>
        protected List<Painting> lasttouchedPaintings = new List<Painting>();

        public PaintProperties PaintProperties
        {
            get { return paintProperties; }
            // An incoming paint is initialized only if it is not already, so an initialized paint
            // is not initialized a second time.
            set
            {
                paintProperties = value;
                if (!paintProperties.Initialized)
                {
                    paintProperties.Initialize();
                }
            }
        }

        private void Awake()
        {
            // With initializeOnAwake off, other code must call Initialize before input arrives,
            // since the input subclasses subscribe to their events there.
            if (initializeOnAwake)
            {
                Initialize();
            }
        }

        public virtual void Initialize()
        {
            // A missing paint is only logged; the three On* entry points then do nothing because
            // they check for null.
            if (paintProperties == null)
            {
                Debug.LogError("No paint-properties assigned to painting drawer : " + gameObject.name);
            }
            else
            {
                paintProperties.Initialize();
            }
        }

        protected void OnPaintingStart(int id, Transform rayOrientation, Ray ray)
        {
            if (paintProperties != null)
            {
                // Start, move and end each raycast again, so a stroke follows the ray onto
                // whichever painting is under it on that call.
                var involvedPaintings = GetinvolvedPaintingsDictionary(rayOrientation, ray);
                HandleDrawStart(involvedPaintings, id);
            }
        }

        protected void OnPainting(int id, Transform rayOrientation, Ray ray)
        {
            if (paintProperties != null)
            {
                var involvedPaintings = GetinvolvedPaintingsDictionary(rayOrientation, ray);
                HandleDrawing(involvedPaintings, id);
            }
        }

        protected void OnPaintingEnd(int id, Transform rayOrientation, Ray ray)
        {
            if (paintProperties != null)
            {
                var involvedPaintings = GetinvolvedPaintingsDictionary(rayOrientation, ray);
                HandleDrawStop(involvedPaintings, id);
            }
        }

        private void HandleDrawStart(Dictionary<Painting, Vector2> involvedPaintings, int touchId)
        {
            // Closes strokes on paintings the ray has left before opening new ones.
            foreach (var painting in lasttouchedPaintings)
            {
                if (!involvedPaintings.ContainsKey(painting))
                {
                    painting.StopDrawing(touchId);
                }
            }
            foreach (var involvedPainting in involvedPaintings)
            {
                // A painting starts only if this drawer wins the id; TryLockId also lets a drawer
                // listed earlier on that painting take an id from one listed later.
                if (PaintingDrawerManager.TryLockId(touchId, this, involvedPainting.Key))
                {
                    involvedPainting.Key.StartDrawing(touchId, involvedPainting.Value, paintProperties);
                    lasttouchedPaintings.Add(involvedPainting.Key);
                }
            }
            // Keeps only the paintings still under the ray.
            lasttouchedPaintings.RemoveAll(painting => !involvedPaintings.ContainsKey(painting));
        }

        private void HandleDrawing(Dictionary<Painting, Vector2> involvedPaintings, int touchId)
        {
            // Stamp and Fill act once at start, so moving the ray adds nothing for them.
            if (paintProperties.DrawingType == DrawingType.Stamp || paintProperties.DrawingType == DrawingType.Fill)
            {
                return;
            }

            foreach (var painting in lasttouchedPaintings)
            {
                if (!involvedPaintings.ContainsKey(painting))
                {
                    painting.StopDrawing(touchId);
                }
            }
            foreach (var involvedPainting in involvedPaintings)
            {
                bool containsPainting = lasttouchedPaintings.Contains(involvedPainting.Key);
                if (PaintingDrawerManager.HasLockedId(touchId, this))
                {
                    // This drawer has already locked this id, meaning drawing happend in the last frame.
                    // DRAW or START.
                    if (containsPainting)
                    {
                        involvedPainting.Key.Draw(touchId, involvedPainting.Value, paintProperties);
                    }
                    else
                    {
                        involvedPainting.Key.StartDrawing(touchId, involvedPainting.Value, paintProperties);
                        lasttouchedPaintings.Add(involvedPainting.Key);
                    }
                }
                else if (!PaintingDrawerManager.IsLockedId(touchId) && PaintingDrawerManager.TryLockId(touchId, this, involvedPainting.Key))
                {
                    // The id got here since no one has locked it and this drawer locked it.
                    // START or DRAW.
                    if (containsPainting)
                    {
                        involvedPainting.Key.Draw(touchId, involvedPainting.Value, paintProperties);
                    }
                    else
                    {
                        involvedPainting.Key.StartDrawing(touchId, involvedPainting.Value, paintProperties);
                        lasttouchedPaintings.Add(involvedPainting.Key);
                    }
                }
            }
            lasttouchedPaintings.RemoveAll(painting => !involvedPaintings.ContainsKey(painting));
        }

        /// <summary>
        /// Stops every painting under the final ray and any the ray has left, then releases the id
        /// only if this drawer holds it. Clearing the list means the next start begins fresh.
        /// </summary>
        private void HandleDrawStop(Dictionary<Painting, Vector2> involvedPaintings, int touchId)
        {
            foreach (var painting in lasttouchedPaintings)
            {
                if (!involvedPaintings.ContainsKey(painting))
                {
                    painting.StopDrawing(touchId);
                }
            }
            foreach (var involvedPainting in involvedPaintings)
            {
                involvedPainting.Key.StopDrawing(touchId);
            }

            PaintingDrawerManager.TryUnlockId(touchId, this);
            lasttouchedPaintings.Clear();
        }

        protected Dictionary<Painting, Vector2> GetinvolvedPaintingsDictionary(Transform rayOrientation, Ray ray)
        {
            Dictionary<Painting, Vector2> involvedPaintings = new Dictionary<Painting, Vector2>();
            RaycastHit hit;
            // Casts up to 1000 units against raycastMask; with no hit the dictionary stays empty,
            // meaning no painting is under the ray.
            if (Physics.Raycast(ray, out hit, 1000, raycastMask.value))
            {
                // A collider without a Painting may carry a PaintingAdditionalMesh that points to
                // the painting it belongs to.
                Painting hitPainting = hit.collider.transform.GetComponent<Painting>();
                if (hitPainting == null)
                {
                    PaintingAdditionalMesh additionalMesh = hit.transform.GetComponent<PaintingAdditionalMesh>();
                    if (additionalMesh != null)
                    {
                        hitPainting = additionalMesh.Painting;
                    }
                }
                // A hit counts only if the painting is initialized and lists this drawer, so
                // removing a drawer from PaintingDrawers stops it painting there.
                bool paintingNotNullInitializedAndContainsDrawer = hitPainting != null && hitPainting.IsInitialized && hitPainting.PaintingDrawers.Contains(this);
                if (paintingNotNullInitializedAndContainsDrawer)
                {
                    Vector2 paintingUV = new Vector2(hit.textureCoord.x, hit.textureCoord.y);
                    // Converts UV to pixels; for example, textureCoord (0.25, 0.5) on 1024 by 512
                    // dimensions gives (256, 256).
                    paintingUV.x *= hitPainting.TextureDimensions.x;
                    paintingUV.y *= hitPainting.TextureDimensions.y;
                    involvedPaintings.Add(hitPainting, paintingUV);
                    if (multiTextureQuality != MultiTextureQuality.None)
                    {
                        var raycastDataList = GetRaycastData(hitPainting, ray, rayOrientation);
                        foreach (var raycastData in raycastDataList)
                        {
                            // Each extra ray that lands on another eligible painting adds it once;
                            // hits on a painting already in the dictionary, the central one
                            // included, are ignored, so the first offset ray to reach a neighbour
                            // sets its position.
                            if (Physics.Raycast(raycastData.ray, out hit, 1000, raycastMask.value))
                            {
                                hitPainting = hit.transform.GetComponent<Painting>();
                                if (hitPainting == null)
                                {
                                    PaintingAdditionalMesh additionalMesh = hit.transform.GetComponent<PaintingAdditionalMesh>();
                                    if (additionalMesh != null)
                                    {
                                        hitPainting = additionalMesh.Painting;
                                    }
                                }
                                paintingNotNullInitializedAndContainsDrawer = hitPainting != null && hitPainting.IsInitialized && hitPainting.PaintingDrawers.Contains(this);
                                if (paintingNotNullInitializedAndContainsDrawer)
                                {
                                    if (!involvedPaintings.ContainsKey(hitPainting))
                                    {
                                        Vector2 paintingUV2 = new Vector2(hit.textureCoord.x, hit.textureCoord.y);
                                        paintingUV2.x *= hitPainting.TextureDimensions.x;
                                        paintingUV2.y *= hitPainting.TextureDimensions.y;
                                        // The stamp offset moves the neighbour's point in pixels
                                        // opposite to the ray's shift, half a stamp back toward
                                        // the central hit, so the stamp drawn there meets the one
                                        // on the central painting.
                                        involvedPaintings.Add(hitPainting, paintingUV2 + raycastData.stampOffset);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return involvedPaintings;
        }

        List<RaycastData> GetRaycastData(Painting centralPainting, Ray centralRay, Transform rayOrientation)
        {
            // World units per texture pixel, taken from the painting's local scale; a scale x of 2
            // over a width of 1024 gives 2/1024.
            float paintingMeterToUvWidthRatio = centralPainting.transform.localScale.x / centralPainting.TextureDimensions.x;
            float paintingMeterToUvHeightRatio = centralPainting.transform.localScale.y / centralPainting.TextureDimensions.y;

            List<RaycastData> raycastDatas = new List<RaycastData>();

            Vector3 rayOrigin;
            RaycastData raycastData;

            // Moves the origin half a stamp width to the left in world units; with StampWidth 128
            // and the ratio above, that is 64 * 2/1024 = 0.125. The stamp offset points the other
            // way, in pixels.
            rayOrigin = centralRay.origin - rayOrientation.right * paintProperties.StampWidth / 2f * paintingMeterToUvWidthRatio;
            // RaycastData is a struct, so each Add stores a copy, and reusing the variable for the
            // next ray leaves earlier entries unchanged.
            raycastData.ray = new Ray(rayOrigin, centralRay.direction);
            raycastData.stampOffset = new Vector2(paintProperties.StampWidth / 2, 0);
            raycastDatas.Add(raycastData);

            rayOrigin = centralRay.origin + rayOrientation.right * paintProperties.StampWidth / 2f * paintingMeterToUvWidthRatio;
            raycastData.ray = new Ray(rayOrigin, centralRay.direction);
            raycastData.stampOffset = new Vector2(-paintProperties.StampWidth / 2, 0);
            raycastDatas.Add(raycastData);

            rayOrigin = centralRay.origin - rayOrientation.up * paintProperties.StampHeight / 2f * paintingMeterToUvHeightRatio;
            raycastData.ray = new Ray(rayOrigin, centralRay.direction);
            raycastData.stampOffset = new Vector2(0, paintProperties.StampHeight / 2);
            raycastDatas.Add(raycastData);

            rayOrigin = centralRay.origin + rayOrientation.up * paintProperties.StampHeight / 2f * paintingMeterToUvHeightRatio;
            raycastData.ray = new Ray(rayOrigin, centralRay.direction);
            raycastData.stampOffset = new Vector2(0, -paintProperties.StampHeight / 2);
            raycastDatas.Add(raycastData);

            // Low quality casts only the four edge rays; any other quality except None also casts
            // the four corners, eight rays in all.
            if (multiTextureQuality != MultiTextureQuality.Low)
            {
                rayOrigin = centralRay.origin - rayOrientation.right * paintProperties.StampWidth / 2f * paintingMeterToUvWidthRatio + rayOrientation.up * paintProperties.StampHeight / 2f * paintingMeterToUvHeightRatio;
                raycastData.ray = new Ray(rayOrigin, centralRay.direction);
                raycastData.stampOffset = new Vector2(paintProperties.StampWidth / 2, -paintProperties.StampHeight / 2);
                raycastDatas.Add(raycastData);

                rayOrigin = centralRay.origin + rayOrientation.right * paintProperties.StampWidth / 2f * paintingMeterToUvWidthRatio + rayOrientation.up * paintProperties.StampHeight / 2f * paintingMeterToUvHeightRatio;
                raycastData.ray = new Ray(rayOrigin, centralRay.direction);
                raycastData.stampOffset = new Vector2(-paintProperties.StampWidth / 2, -paintProperties.StampHeight / 2);
                raycastDatas.Add(raycastData);

                rayOrigin = centralRay.origin - rayOrientation.right * paintProperties.StampWidth / 2f * paintingMeterToUvWidthRatio - rayOrientation.up * paintProperties.StampHeight / 2f * paintingMeterToUvHeightRatio;
                raycastData.ray = new Ray(rayOrigin, centralRay.direction);
                raycastData.stampOffset = new Vector2(paintProperties.StampWidth / 2, paintProperties.StampHeight / 2);
                raycastDatas.Add(raycastData);

                rayOrigin = centralRay.origin + rayOrientation.right * paintProperties.StampWidth / 2f * paintingMeterToUvWidthRatio - rayOrientation.up * paintProperties.StampHeight / 2f * paintingMeterToUvHeightRatio;
                raycastData.ray = new Ray(rayOrigin, centralRay.direction);
                raycastData.stampOffset = new Vector2(-paintProperties.StampWidth / 2, paintProperties.StampHeight / 2);
                raycastDatas.Add(raycastData);
            }

            return raycastDatas;
        }

        /// <summary>
        /// Pairs an offset ray with the pixel shift to apply where that ray hits.
        /// </summary>
        struct RaycastData
        {
            public Ray ray;
            public Vector2 stampOffset;
        }

        #region In editor methods
        /// <summary>
        /// Editor button that creates a child object with a new PaintProperties and assigns it
        /// through the property, so the new paint is initialized.
        /// </summary>
        [Inspector]
        void AddNewPaintProperties()
        {
            GameObject paintObj = new GameObject("PaintProperties");
            paintObj.transform.parent = transform;
            paintObj.transform.localPosition = Vector3.zero;
            paintObj.transform.localEulerAngles = Vector3.zero;
            PaintProperties paint = paintObj.AddComponent<PaintProperties>();
            PaintProperties = paint;
        }
        #endregion
    }
}
