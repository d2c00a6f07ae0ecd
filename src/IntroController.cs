/*
 * On start, initializes three plugins, then GameManager, then the achievement display, in that
 * order.
 */
using UnityEngine;

public sealed class IntroController : MonoBehaviour
{
    #region Methods

    private void Start( )
    {
        InitializePlugins( );
        GameManager.Initialize( );
        AchievementDisplayController.Instance.Initialize( );
    }

    private void InitializePlugins( )
    {
        UpsightInit.Initialize( );
        DeltaDNAInit.Initialize( );
        OmnitureInit.Initialize( );
    }

    #endregion
}
