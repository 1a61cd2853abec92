/*
 * Ad unit for a 3D object: construction takes the placement's ID and starts the base-class data
 * request. LoadData checks for an Object3d placement and moves to asset acquisition, which asks
 * RemoteConnectionManager for the prefab and continues in LoadPrefab.
 */
using System;
using UnityEngine;

namespace Quarafen.Internal
{
	[Serializable]
	public class Object3dAdUnit : AdUnit
	{
		private GameObject _prefab;

		public Object3dPlacement PlacementInScene { get; set; }
		public GameObject Prefab { get { return _prefab; } }

		public Object3dAdUnit(Object3dPlacement placement)
		{
			PlacementInScene = placement;
			_placementId = placement.placementId;

			Initialize();
		}

		public override void LoadData(AdUnitInfo data)
		{
			if (data == null || data.placementType != PlacementType.Object3d)
			{
				QuarafenLogger.LogExternalWarning("Invalid configuration for placement (ID: " + PlacementId + "). Check the placement ID to ensure it matches a 3DObject ID and try again.");
				return;
			}

			info = data;

			SetState (AdUnitState.AcquiringAsset);
		}

		protected override void AcquireAsset()
		{
			Singleton<RemoteConnectionManager>.Instance.SubmitPrefabDownload(info.adId, info.dataSourceUrl, LoadPrefab);
		}

		private void LoadPrefab(GameObject prefab)
		{
			// A null prefab ends in Error; a real one is stored before Ready, so Prefab is set
			// when HandleReady runs.
			if (prefab != null)
			{
				_prefab = prefab;
				SetState(AdUnitState.Ready);
			}
			else
			{
				QuarafenLogger.LogInternalError("Acquired asset came back null");
				SetState(AdUnitState.Error);
			}
		}

		protected override void HandleReady()
		{
			// With no placement in the scene, the unit still reaches Ready, but nothing is
			// notified.
			if (PlacementInScene != null)
			{
				PlacementInScene.HandleAdUnitReady(this);
			}
		}
	}
}
