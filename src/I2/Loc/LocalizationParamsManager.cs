/*
 * Holds a serialized list of name/value parameters used by localized text on this object. A lookup
 * scans the list and returns the value of the first matching name, or null if there is none.
 * Setting a value replaces an existing entry or appends a new pair, then by default asks a
 * Localize component on the same object to relocalize.
 */
namespace I2.Loc
{
	#region using

	using UnityEngine;
	using System.Collections.Generic;

	#endregion using

	public class LocalizationParamsManager : MonoBehaviour, ILocalizationParamsManager
	{
		#region Variables

		[SerializeField]
		public List<ParamValue> _Params = new List<ParamValue>();

		#endregion Variables

		#region Struct

		[System.Serializable]
		public struct ParamValue
		{
			public string Name;
			public string Value;
		}

		#endregion Struct


		#region Interface

		public string GetParameterValue( string ParamName )
		{
			if (_Params!=null)
				for (int i=0, imax=_Params.Count;i<imax;++i)
					if (_Params[i].Name==ParamName)
						return _Params[i].Value;
			return null;
		}

		public void SetParameterValue( string ParamName, string ParamValue, bool localize=true )
		{
			bool found = false;
			for (int i=0, imax=_Params.Count;i<imax;++i)
				if (_Params[i].Name==ParamName)
				{
					// ParamValue is a struct, so a copy is edited and written back; assigning a
					// field through the list indexer directly would not compile.
					var param = _Params[i];
					param.Value = ParamValue;
					_Params[i]  = param;
					found = true;
					break;
				}
			if (!found)
				_Params.Add( new ParamValue{Name=ParamName, Value=ParamValue} );

			if (localize)
				OnLocalize();
		}

		#endregion

		public void OnLocalize()
		{
			Localize loc = GetComponent<Localize>();
			if (loc != null)
				loc.OnLocalize(true);
		}
	}
}
