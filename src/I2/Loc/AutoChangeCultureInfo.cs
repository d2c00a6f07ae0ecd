/*
 * On Start, turns on the localization manager's culture-info changing by passing true.
 */
namespace I2.Loc
{
	#region using

    using I2.Loc;
	using UnityEngine;

	#endregion using

	public class AutoChangeCultureInfo : MonoBehaviour
	{

        #region Unity
		public void Start()
		{
			LocalizationManager.EnableChangingCultureInfo(true);
		}
		#endregion
	}
}
