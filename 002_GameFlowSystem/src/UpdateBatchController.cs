/*
 * Keeps one shared batch bit that moves one step per frame through 1, 2, 4 … 512 and then wraps
 * around. Objects that hold one bit therefore run on one frame in ten.
 */
using UnityEngine;


public class UpdateBatchController : MonoBehaviour
{
	public const int kTotalUpdateBatches = 10;
	
	static UpdateBatchController _instance = null;
	public static UpdateBatchController Instance { get { return _instance; } }

	int _currentUpdateBatch;
	public int CurrentUpdateBatch { get { return _currentUpdateBatch; } }
	
	int _maxUpdateBatch;
	
	void Awake()
	{
		// Later instances disable themselves and never replace the first one.
		if (_instance != null)
		{
			enabled = false;
			return;
		}
		
		_instance = this;
		
		_maxUpdateBatch = 1 << (kTotalUpdateBatches - 1);
		_currentUpdateBatch = 1;
	}

	void Update()
	{
		// At 512, the value returns to 1 instead of shifting past the tenth bit.
		_currentUpdateBatch = _currentUpdateBatch >= _maxUpdateBatch ? 1 : _currentUpdateBatch << 1;
	}
}
