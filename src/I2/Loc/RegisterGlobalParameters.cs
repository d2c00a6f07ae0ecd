/*
 * While enabled, registers itself once as a global parameter source with the localization manager
 * and relocalizes everything when it is first added. Its lookup returns null for every name; the
 * methods are virtual for derived classes.
 */
namespace I2.Loc
{
	#region using

	using UnityEngine;
	using System.Collections.Generic;

	#endregion using

	public class RegisterGlobalParameters : MonoBehaviour, ILocalizationParamsManager
	{
		#region Unity
		public  virtual void OnEnable()
		{
			if (!LocalizationManager.ParamManagers.Contains( this ))
			{
				LocalizationManager.ParamManagers.Add( this );
				LocalizationManager.LocalizeAll(true);
			}
		}

		public   virtual void OnDisable()
		{
			LocalizationManager.ParamManagers.Remove( this );
		}
		#endregion

		public virtual string GetParameterValue( string ParamName )
		{
			return null;
		}
	}
}
