/*
 * On mirror levels, puts resetMaterial into the renderer's shared materials when one is set, then
 * writes an _echoRGBA tint into the material at MaterialIndex. The tint is OverwriteTint unless
 * that is all zeros; in that case it comes from the course info for the level number.
 */
using UnityEngine;

public class TintMirrorUnlitElements : MonoBehaviour {
	public Vector4 OverwriteTint;
	public int MaterialIndex;
	public Material resetMaterial;
	// Use this for initialization
	void Awake() {
        // Awake only clears the shared material; Start puts resetMaterial into every slot.
        if (resetMaterial != null &&
        	renderer != null &&
        	UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null){
				LevelInfo levelInfo = UnityService<TransientDataManager>.Instance.CurrentLevelInfo;
				if (levelInfo.IsMirror) {
                	for (int i = 0; i < renderer.sharedMaterials.Length; i++) {
                		renderer.sharedMaterials[i] = null;
                	}
               renderer.sharedMaterial = null;
				}
        }
	}

	// Use this for initialization
	void Start () {
	    if (renderer != null &&
	    	UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null){
			LevelInfo levelInfo = UnityService<TransientDataManager>.Instance.CurrentLevelInfo;
			if (levelInfo.IsMirror) {
	            if (resetMaterial != null) {
	                // Every slot gets the same resetMaterial, so MaterialIndex below addresses
	                // that one material whenever a reset material is set.
	                renderer.sharedMaterials = System.Array.ConvertAll(renderer.sharedMaterials, m => resetMaterial);
	               renderer.sharedMaterial = resetMaterial;
	            }
				if (OverwriteTint != new Vector4(0f,0f,0f,0f)) {
					// Writing to a shared material changes it for every renderer that uses it.
					renderer.sharedMaterials[MaterialIndex].SetVector("_echoRGBA", OverwriteTint);
				} else {
					CourseInfo courseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByLevelNumber(levelInfo.LevelNumber);
					renderer.sharedMaterials[MaterialIndex].SetVector("_echoRGBA", courseInfo.UnlitElementsTint);
				}
			}
		}
	}
}
