/*
 * On the pawn's death, requests an effect object of the configured type from the factory, places
 * it at this object's position, plays it and hides the character skin; enabling the component
 * shows the skin again.
 */
using UnityEngine;

public class OnDeathParticle : MonoBehaviour 
{
	[SerializeField]
	private CharacterPawn characterPawn;

	[SerializeField]
	private GameObject characterSkin;

	[SerializeField]
	private string particleType;

	public eFactoryObjects ParticleType
	{
		get {
			try
			{
				// An unparseable name is logged and falls back to SpikeBall rather than throwing.
				return (eFactoryObjects)System.Enum.Parse(typeof(eFactoryObjects), particleType);
			}
			catch (System.Exception)
			{
				Debug.LogError(this.name + "- Enum: " + particleType + " is Invalid, Please change! Returned spikeball instead");
				return eFactoryObjects.SpikeBall;
			}
		}

		set {
			particleType = value.ToString();
		}
	}

	// Use this for initialization
	void OnEnable()
	{
		characterPawn.OnPawnDie += OnDeath;
		characterSkin.SetActive(true);
	}

	void OnDisable()
	{
		characterPawn.OnPawnDie -= OnDeath;
	}

	void OnDeath()
	{
        GameObject gameObject = FactoryDatabase.Instance.RequestObjectFromFactory(ParticleType, true);
        gameObject.transform.position = transform.position;
		gameObject.GetComponent<Effect>().Play();
		characterSkin.SetActive(false);
	}
}
