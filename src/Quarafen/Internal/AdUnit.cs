/*
 * Base state machine for ad units: SetState records a state and runs its step, which is a data
 * request to RemoteConnectionManager, the subclass's AcquireAsset, or HandleReady. Uninitialized
 * and Error run nothing.
 */
using UnityEngine;
using Quarafen.Internal;

namespace Quarafen.Internal
{
	public abstract class AdUnit
	{
		public enum AdUnitState
		{
			Uninitialized,
			AcquiringData,
			AcquiringAsset,
			Ready,
			Error
		}

		protected string _placementId;

		public string PlacementId { get { return _placementId; } }

		public AdUnitInfo info;
		public AdUnitState currentState;

		protected void Initialize()
		{
			SetState(AdUnitState.AcquiringData);
		}

		protected void SetState (AdUnitState targetState)
		{
			// A repeated state returns here, so each step runs once per change; the field starts
			// at Uninitialized, so the first Initialize always fires.
			if (targetState == currentState)
			{
				return;
			}
			currentState = targetState;

			switch (targetState)
			{
			case AdUnitState.AcquiringData:
				Singleton<RemoteConnectionManager>.Instance.SubmitAdUnitDataRequest(this);
				break;
			case AdUnitState.AcquiringAsset:
				AcquireAsset();
				break;
			case AdUnitState.Ready:
				HandleReady();
				break;
			}
		}

		protected abstract void HandleReady();

		public abstract void LoadData(AdUnitInfo info);

		protected abstract void AcquireAsset();
	}
}
