/*
 * On mirror levels, sets the water color and cube map on the shared material at MaterialIndex.
 * OverwriteTint is used unless it is all zeros, and OverwriteCubemap is used when set. Otherwise
 * the course info for the level supplies each value, and with neither cube map the texture is left
 * as is.
 */
using UnityEngine;

public class TintMirrorWater : MonoBehaviour {

	public Vector4 OverwriteTint;
	public Cubemap OverwriteCubemap;
	public int MaterialIndex;

	// Use this for initialization
	void Start () {
	    if (renderer != null) {
			LevelInfo levelInfo = UnityService<TransientDataManager>.Instance.CurrentLevelInfo;
			if (levelInfo != null && levelInfo.IsMirror) {
				CourseInfo courseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByLevelNumber(levelInfo.LevelNumber);
				if (OverwriteTint != new Vector4(0f,0f,0f,0f)) {
					renderer.sharedMaterials[MaterialIndex].SetVector("_WaterColor", OverwriteTint);
				} else {
					renderer.sharedMaterials[MaterialIndex].SetVector("_WaterColor", courseInfo.WaterTint);
				}
	            if (OverwriteCubemap != null) {
					renderer.sharedMaterials[MaterialIndex].SetTexture("_CubeMap", OverwriteCubemap);
	            } else if (courseInfo.WaterCubeMap != null) {
					renderer.sharedMaterials[MaterialIndex].SetTexture("_CubeMap", courseInfo.WaterCubeMap);
	            }
			}
		}
	}
}
