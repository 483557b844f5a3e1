/*
 * When this object is destroyed, calls the HUD's EventShakeLevel and plays the GetExp sound,
 * skipping any singleton that no longer exists.
 */
using UnityEngine;
using DG.Tweening;

public class EffectSpinCtrl : MonoBehaviour {

	void OnDestroy() {

		if( iGoSingleTone<UIEventHUD>.Instance != null ) {
			iGoSingleTone<UIEventHUD>.Instance.EventShakeLevel();
		}

		if( iGoSingleTone<UIEventHUD>.Instance != null ) {
			iGoSingleTone<UIEventHUD>.Instance.EventShakeLevel();
		}

		if( iGoSingleTone<AudioToolkitEx>.Instance != null ) {
			iGoSingleTone<AudioToolkitEx>.Instance.Play( "GetExp" );
		}

	}
}
