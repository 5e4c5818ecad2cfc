/*
 * Moves the texture offset of material 0 on each target renderer, either set directly or slid over
 * time. SlideTexture starts a repeating UpdateUvOffset every UpdateRate seconds that interpolates
 * from the first renderer's current offset toward the target. Update counts the slide time down,
 * writes the exact target at the end and cancels the repeat. SlideTextureCoroutine does the same
 * after a delay.
 */
using UnityEngine;
using System.Collections;

public class TextureScroller : MonoBehaviour {
	public Renderer[] TargetRenderer;
	public string textureName = "_MainTex";
	public float UpdateRate = 0.01f;

	private float _slideTimeRemain = 0f;
	private float _slideProgress;
	private float _slideDuration;
	private Vector2 _targetUvOffset = Vector2.zero;
	private Vector2 _initialUvOffset = Vector2.zero;
	private Vector2 _uvOffset = Vector2.zero;

	void Update() {
		// When the slide time runs out (at once for a zero duration), this snaps to the exact
		// target and stops the repeating UpdateUvOffset.
		if (IsInvoking("UpdateUvOffset")) {
			_slideTimeRemain -= Time.deltaTime;
			if (_slideTimeRemain <= 0f) {
				_slideTimeRemain = 0;
				for (int i = 0; i < TargetRenderer.Length; i++) {
					TargetRenderer[i].materials[0].SetTextureOffset(textureName, _targetUvOffset);
				}
				// CancelInvoke stops every Invoke on this component, not only UpdateUvOffset.
				CancelInvoke();
			}
		}
	}

	public void SetTextureUV(float x, float y) {
		_uvOffset = new Vector2(x, y);
		for (int i = 0; i < TargetRenderer.Length; i++) {
			TargetRenderer[i].materials[0].SetTextureOffset(textureName, _uvOffset);
		}
	}

    public void SlideTexture(Vector2 targetUvOffset, float slideDuration) {
		if (TargetRenderer != null) {
			// The start point is read from the first renderer only, so an empty array throws here.
			_initialUvOffset = TargetRenderer[0].materials[0].GetTextureOffset(textureName);
			_slideDuration = slideDuration;
			_targetUvOffset = targetUvOffset;
			_slideTimeRemain = slideDuration;
			InvokeRepeating("UpdateUvOffset", 0, UpdateRate);
		}
    }

	void UpdateUvOffset() {
		// Progress runs from 1 at the start to 0 at the end, and a zero duration gives 0, which
		// puts the offset at the target. With initial x 0, target 1, duration 2 and 0.5 s left,
		// progress is 0.25 and x = 1 - 1*0.25 = 0.75.
		_slideProgress = _slideDuration > 0f ? _slideTimeRemain / _slideDuration : 0f;
		float x;
		// An axis whose last written value already equals the target is held at that value.
		if(_targetUvOffset.x != _uvOffset.x) {
			x = _targetUvOffset.x - ((_targetUvOffset.x - _initialUvOffset.x)*_slideProgress); 
		}
		else {
			x = _uvOffset.x;
		}
		float y;
		if(_targetUvOffset.y != _uvOffset.y) {
			y = _targetUvOffset.y - ((_targetUvOffset.y - _initialUvOffset.y)*_slideProgress);
		}
		else {
			y = _uvOffset.y;
		}
		SetTextureUV(x, y);
	}

	public void SlideTextureCoroutine(Vector2 targetUvOffset, float slideDuration, float delay) {
		StartCoroutine (StartSlideTextureCoroutine(targetUvOffset, slideDuration, delay));
	}

	IEnumerator StartSlideTextureCoroutine(Vector2 targetUvOffset, float slideDuration, float delay) {
		yield return new WaitForSeconds (delay);
		SlideTexture (targetUvOffset, slideDuration);
	}

    void OnDestroy()
    {
        TargetRenderer = null;
    }
}
