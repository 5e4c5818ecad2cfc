/*
 * On Awake, sets the render queue of each material on the renderer: fixed values for Green and
 * OverGreen, or values taken from _customQueues for Custom.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderingQueue : MonoBehaviour
{
	public enum RenderQueue
	{
		Custom,
		Green,
		OverGreen,
	}
	
	[SerializeField]
	protected RenderQueue _renderQueue = RenderQueue.Green;
	[SerializeField]
	protected int[] _customQueues = { 3000 };

	protected void Awake()
	{
		SetAllMaterialsRenderingQueue();
	}

	public void SetAllMaterialsRenderingQueue()
	{
		Material[] materials = renderer.materials;
		for (int i = 0; i < materials.Length; i++)
		{
			switch (_renderQueue)
			{
				case RenderQueue.Custom:
					// Materials past the end of the array reuse the last value; with queues {3000,
					// 3100} and four materials, the result is 3000, 3100, 3100, 3100.
					int queueIndex = i < _customQueues.Length ? i : _customQueues.Length - 1;
					materials[i].renderQueue = _customQueues[queueIndex];
					break;
				case RenderQueue.Green:
					materials[i].renderQueue = 2500;
					break;
				case RenderQueue.OverGreen:
					materials[i].renderQueue = 2510;
					break;
			}
		}
	}
}
