/*
 * Holds a spot in the scene where a 3D ad model is shown. On Start it checks for the ad manager
 * and a placement id, then asks the manager for a model, which arrives through HandleAdUnitReady.
 * The first ready unit is dequeued and copied from its prefab. The copy is scaled uniformly to fit
 * inside this object's scale, aligned to its centre or bottom and rotated with it. It is then
 * parented, given a trigger box and a tracker, and only after that activated. RevolveAd destroys
 * the current copy and requests the next one.
 */
using UnityEngine;
using System;

namespace Quarafen.Internal
{
    [Serializable]
    public class Object3dPlacement : Placement {
        public delegate void ReadinessHandler();
        /// <summary>
        /// Raised on every HandleAdUnitReady call, including for units that are ignored because one
        /// is already loaded.
        /// </summary>
        public event ReadinessHandler AssetReady;
        
        bool _isHidden = false;
        public Object3dAlignment modelAlignment;
        public Color color = Color.cyan;
        public Mesh gizmoMesh;
        
        /// <summary>
        /// While loadedAdUnit is set, further ready units are ignored; TryDeactivateCurrentAdUnit
        /// clears it.
        /// </summary>
        Object3dAdUnit loadedAdUnit;
        GameObject activeAdUnitModel;

        public bool IsHidden {
            get { 
                return _isHidden; 
            }
            set {
                _isHidden = value; 
            }
        }

        void Start() {
            if (AdManager.Instance == null) {
                QuarafenLogger.LogExternalWarning("Quarafen_AdManager is not added to the scene, or is disabled. Plase add it to the scene or enable it.");
                // Deactivating the object stops this placement from requesting ads at all.
                this.gameObject.SetActive(false);
                return;
            }

            if (string.IsNullOrEmpty(this.placementId)) {
                QuarafenLogger.LogExternalWarning("No placement ID was specificed. Please ensure that your placements all have IDs and try again.");
                this.gameObject.SetActive(false);
                return;
            }
            
            AdManager.RequestNextObject3dAdUnit(this);
        }
        
        public void RevolveAd() {
            // destroy current Ad Unit
            TryDeactivateCurrentAdUnit();
            // The old copy is destroyed and loadedAdUnit cleared first, so the next ready unit is
            // accepted.
            AdManager.RequestNextObject3dAdUnit(this);
        }
        
        public void HandleAdUnitReady(AdUnit adUnit) {
            // only load first one, and ignore future assets. For now.
            if (loadedAdUnit == null) {
                loadedAdUnit = (Object3dAdUnit)adUnit;
                AdManager.DequeueObject3dAdUnit(placementId, loadedAdUnit);
                ActivateAdUnit(loadedAdUnit);
            }
            
            if (AssetReady != null) {
                AssetReady();
            }
        }
        
        void ActivateAdUnit(Object3dAdUnit adUnit) {
        
            activeAdUnitModel = GameObject.Instantiate(adUnit.Prefab);
            
            // The copy is inactive until the end, as the cached prefab is, so its children count as
            // inactive and are included explicitly.
            var renderers = activeAdUnitModel.GetComponentsInChildren<Renderer>(true);
            
            // A default Bounds is a zero-size box at the origin, so the merged bounds always
            // contain the mesh-space origin.
            Bounds bounds = new Bounds();
            // Only the mesh renderers are measured, and each is expected to have a MeshFilter.
            foreach (MeshRenderer mr in activeAdUnitModel.GetComponentsInChildren<MeshRenderer>(true)) {
                var mf = mr.gameObject.GetComponent<MeshFilter>();
                if (mf.sharedMesh == null) {
                    QuarafenLogger.LogInternalError(string.Format("[{0}] has null sharedMesh for gameObject [{1}]", adUnit.Prefab.name, mf.gameObject.name));
                    continue;
                }
                
                foreach (Material mat in mr.sharedMaterials) {
                    // Replaces every material's shader on the shared materials, so no
                    // per-renderer copies are made.
                    mat.shader = Shader.Find("Legacy Shaders/Diffuse");
                }
                
                // sharedMesh.bounds are in each mesh's own space; child transforms are not applied
                // before merging.
                var meshBounds = mf.sharedMesh.bounds;
                bounds.Encapsulate(meshBounds);
                
                if ((meshBounds.max - meshBounds.min).magnitude <= float.Epsilon) {
                    QuarafenLogger.LogInternalError(string.Format("[{0}] has mesh [{1}] with no bounds! Check asset.", adUnit.Prefab.name, mf.gameObject.name));
                }
            }
            
            Vector3 tScale = transform.localScale;
            
            Vector3 meshBoundsSize = bounds.max - bounds.min;
            // The smallest ratio fits the model inside the placement's box on every axis. Example:
            // scale (2,1,2) and size (4,1,1) give ratios 0.5, 1 and 2, so the factor is 0.5. A
            // flat axis of size 0 yields Infinity there, and the other axes decide.
            float minimumScaleValue = Mathf.Min(new float[] { tScale.x / meshBoundsSize.x, tScale.y / meshBoundsSize.y, tScale.z / meshBoundsSize.z });
            // GetComponentsInChildren lists the root object first, then its children; at least one
            // Renderer is expected here.
            GameObject rootMeshGameObject = renderers[0].gameObject;
            
            activeAdUnitModel.transform.localScale = new Vector3(minimumScaleValue, minimumScaleValue, minimumScaleValue);
            
            // Runs before SetParent, so the ancestor walk in SetModelAlignment ends at the model's
            // own root.
            SetModelAlignment(rootMeshGameObject.transform, bounds, minimumScaleValue);
            
            // SetParent keeps the world position, rotation and scale that were just set.
            activeAdUnitModel.transform.SetParent(transform);
            
            // setup collider directly on the model
            var boxCollider = rootMeshGameObject.AddComponent<BoxCollider>();
            boxCollider.isTrigger = true;
            // center and size are taken from the merged mesh bounds and applied in the root mesh
            // object's local space.
            boxCollider.center = bounds.center;
            boxCollider.size = bounds.size;
            
            var tracker = rootMeshGameObject.AddComponent<Object3dAdUnitTracker>();
            // Added while the copy is still inactive, so the tracker's Update cannot run before
            // Initialize.
            tracker.Initialize(adUnit.info, renderers);
            
            activeAdUnitModel.SetActive(true);
        }

        void SetModelAlignment(Transform rootMeshTransform, Bounds assetBounds, float minimumScaleValue) {
        
            // Places the scaled bounds centre on the placement's pivot, then removes each
            // ancestor's local offset, including the model root's position inherited from the
            // prefab.
            var mOffset = -assetBounds.center * minimumScaleValue;
            
            // get root's parent position offsets, apply to model offset
            for (var node = rootMeshTransform.parent; node != null; node = node.parent) {
                mOffset -= node.localPosition * minimumScaleValue;
            }
                
            var axis = Vector3.zero;
            var targetPosition = Vector3.zero;
            
            switch (modelAlignment) {
                case Object3dAlignment.Bottom: {
                    // Half the placement's height minus half the model's scaled height. Example:
                    // scale y 2, extents y 1 and factor 0.5 give 1 − 0.5 = 0.5, so the model moves
                    // 0.5 down along the placement's up and its bottom meets the box bottom.
                    float scaleYOffset = ((transform.localScale.y * 0.5f) - (assetBounds.extents.y * minimumScaleValue));
                
                    targetPosition = transform.position + mOffset - (transform.up * scaleYOffset);
                    // The rotation point moves down by the same amount, staying at the model's
                    // centre.
                    axis = transform.position - (transform.up * scaleYOffset);
                    break;
                }
                    
                case Object3dAlignment.Center:
                default: {
                    targetPosition = transform.position + mOffset;
                    axis = transform.position;
                    break;
                }
            }
            
            // slightly convoluted math to offset rotation around 'axis' 
            // allowing options for center vs. bottom alignment

            float rotationAngle;
            Vector3 rotationAxis;
            // The placement's world rotation as angle and axis; RotateAround applies it about the
            // chosen point, on top of the model's own rotation.
            transform.rotation.ToAngleAxis(out rotationAngle, out rotationAxis);
            
            activeAdUnitModel.transform.position = targetPosition;
            activeAdUnitModel.transform.RotateAround(axis, rotationAxis, rotationAngle);
        }

        private void TryDeactivateCurrentAdUnit() {
            if (activeAdUnitModel != null){
                // Destroy takes effect at the end of the frame, and the tracker on the copy then
                // sends leave events for any open view or gaze.
                UnityEngine.Object.Destroy(activeAdUnitModel);
                activeAdUnitModel = null;
            }

            loadedAdUnit = null;
        }
        
        // Draws an 'ad' model 
        void OnDrawGizmos() {
            Gizmos.color = color;
            transform.localScale = transform.localScale;
            
            if (gizmoMesh != null) {
                // Both gizmos are drawn at the world position; the mesh also at the world rotation.
                Gizmos.DrawMesh(gizmoMesh, transform.position, transform.rotation, transform.localScale);
            }
            else {
                // The wire cube has the size of the local scale, the same box the model is fitted
                // into.
                Gizmos.DrawWireCube(transform.position, transform.localScale);
            }
        }
    }
}
