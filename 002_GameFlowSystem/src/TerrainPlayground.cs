/*
 * Component that tags a surface with a ground type, caches its collider on Awake and stops the
 * ball when Space is pressed.
 */
using UnityEngine;

public class TerrainPlayground : MonoBehaviour {
    public TerrainManager.GroundType GroundType;

    private Collider _groundCollider;
    public Collider GroundCollider {
        get {
            return _groundCollider;
        }
    }

    private void Awake() {
        _groundCollider = collider;
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) {
            Ball.Instance.Stop(true);
        }
    }

}
