/*
 * Sets the active localization language to the serialized value at Start.
 */
using UnityEngine;

using I2.Loc;

public class SetLanguage : MonoBehaviour
{
	[SerializeField]
	private string language = "English";

	private void Start ()
	{
		LocalizationManager.CurrentLanguage = language;
	}
}
