using UnityEngine;

[System.Serializable]
public class SingleUnityLayer
{
	[SerializeField]
	private int m_LayerIndex;

	public SingleUnityLayer ()
	{

	}

	public SingleUnityLayer (int _layerIndex)
	{
        Set(_layerIndex);
	}

	/// <summary>
	/// Return LayerIndex
	/// </summary>
	public int LayerIndex
	{
		get
		{
			return m_LayerIndex;
		}
	}

	/// <summary>
	/// Set LayerIndex
	/// </summary>
	public void Set(int _layerIndex)
	{
        // Only 1 to 31 is stored; 0 and out-of-range values are ignored and the old index stays.
        if (_layerIndex > 0 && _layerIndex < 32)
        {
            m_LayerIndex = _layerIndex;
        }
	}

	/// <summary>
	/// Return LayerMask from LayerIndex
	/// </summary>
	public int Mask
	{
		get
		{
			// Index 8 gives mask 256.
			return 1 << m_LayerIndex;
		}
	}
}
