using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// This scriptable object provides a simple, easy way to access prefabs
/// registered in the Assets/Resources/Prefabs folder.
/// This object uses an index-based approach to storing factory objects, so it is easy to serialize,
/// because dictionaries are not readily supported on MonoBehaviours and ScriptableObjects.
/// </summary>
public class FactoryDatabase : ScriptableObject
{
	#region Consts

	/// <summary>
	/// File name to look for when updating the database of objects.
	/// </summary>
	private const string PrefabSearchString = "*.prefab";

	/// <summary>
	/// Used to extract resource location from a file path.
	/// </summary>
	private const string ResourceFolderName = "Resources";

	/// <summary>
	/// Used to extract the resource path from a file path, to load the object in code.
	/// </summary>
	private const string AssetsFolderName = "Assets";

	#endregion // Consts

	#region Variables

	static FactoryDatabase instance = null;

	/// <summary>
	/// Entries are Resources paths. Index i must line up with eFactoryObjects value i, because
	/// pools are keyed by that cast.
	/// </summary>
	[SerializeField]
	private List<string> factoryObjects = null;

	/// <summary>
	/// Pools keyed by factory object, each corresponding to its index in the
	/// serialized list of factory objects.
	/// </summary>
	Dictionary<eFactoryObjects, Pool> factoryObjectPools = new Dictionary<eFactoryObjects, Pool> ();

	#endregion // Variables

	#region Functions

	public static FactoryDatabase Instance
	{
		get
		{
			if (instance == null)
			{
				// If the asset is missing or of another type, the as-cast yields null and the next
				// line throws NullReferenceException.
				instance = Resources.Load("Databases/FactoryDatabase") as FactoryDatabase;
				instance.InitializeObjectPools();
			}

			return instance;
		}
	}

	public List<string> FactoryObjects
	{
		get
		{
			return factoryObjects;
		}
	}

	public Dictionary<eFactoryObjects, Pool> FactoryObjectPools
	{
		get
		{
			return factoryObjectPools;
		}
	}

	public void ClearObjectPools()
	{
		// Only pool contents change, not the dictionary, so iterating Keys is fine. Every pool
		// stays registered.
		foreach (eFactoryObjects key in factoryObjectPools.Keys)
		{
			factoryObjectPools[key].RemoveObjects();
		}
	}

	/// <summary>
	/// Gets the factory object from the specified prefab path. Returns null if path doesn't exist.
	/// </summary>
	/// <returns>The cloned prefab.</returns>
	/// <param name="factoryObject">The prefab to clone.</param>
	public GameObject RequestObjectFromFactory(eFactoryObjects factoryObject, bool reset = true)
	{
		if (factoryObjectPools.ContainsKey(factoryObject))
		{
			// The reset flag is passed straight to Pool.Request.
			return factoryObjectPools[factoryObject].Request(reset).gameObject;
		}

		Debug.LogWarning(factoryObject + ": No pool exists for requested factory object, most likely due to object not containing any component that inherits from IPoolable. Instantiating object instead.");
		// This fallback instantiates a fresh, unpooled copy on every call. The enum value must
		// still be a valid index into factoryObjects.
		return (Instantiate(Resources.Load(factoryObjects[(int)factoryObject], typeof(GameObject)))) as GameObject;
	}

	/// <summary>
	/// Gets the factory object from the specified prefab path and transform. Returns null if path doesn't exist.
	/// </summary>
	/// <returns>The cloned prefab.</returns>
	/// <param name="factoryObject">The prefab to clone.</param>
	public GameObject RequestObjectFromFactory(eFactoryObjects factoryObject, Vector3 position, Quaternion rotation, bool reset = true)
	{
		if (factoryObjectPools.ContainsKey(factoryObject))
		{
			return factoryObjectPools[factoryObject].Request(position, rotation, reset).gameObject;
		}

		Debug.LogWarning("No pool exists for requested factory object, most likely due to object not containing any component that inherits from IPoolable. Instantiating object instead.");
		return (Instantiate(Resources.Load(factoryObjects[(int)factoryObject], typeof(GameObject)), position, rotation)) as GameObject;
	}

	#endregion // Functions

	// Called when the database instance is first loaded.
	private void InitializeObjectPools()
	{
		// Every listed path gets a pool keyed by its index. A second call would throw on duplicate
		// keys, and Instance calls this once per load.
		for (int i = 0; i < factoryObjects.Count; i++)
		{
			int cacheInt = i;
			factoryObjectPools.Add((eFactoryObjects)i, new Pool(factoryObjects[cacheInt]));
		}
	}
}
