/*
 * Housing collection view: leaving it, either by disabling the object or through the back button,
 * clears the back-key return action when the back-key control exists.
 */
using UnityEngine;

public class LobbyCollectionViewHousing : LobbyCollectionView
{
    public LobbyCollectionViewHousing() : base()
    {
    }

	void Awake () 
    {
        
	}

    void OnDisable()
    {
        if (MonoBehaviourInstance<BackKeyControl>.inst != null)
        {
            MonoBehaviourInstance<BackKeyControl>.inst.ClearReurnAction();
        }
    }

    public void OnClickBack()
    {
        if (MonoBehaviourInstance<BackKeyControl>.inst != null)
        {
            MonoBehaviourInstance<BackKeyControl>.inst.ClearReurnAction();
        }
    }
}
