/*
 * Base for collection views. Enable activates the object, sets the flag and requests data, then
 * runs the _OnEnable hook on success, or deactivates the object and clears the flag on failure so
 * that a later Enable asks again. Disable runs _OnDisable and clears the flag but leaves the object
 * active.
 */
using System;
using UnityEngine;

public abstract class LobbyCollectionView : MonoBehaviour
{
    public CollectionCategory category;
    public bool isEnabled;

    protected LobbyCollectionView() : base()
    {
    }

    protected virtual void _OnEnable()
    {
    }

    protected virtual void _OnDisable()
    {
    }

    /// <summary>
    /// By default this reports success at once, so views without data enable immediately.
    /// </summary>
    protected virtual void RequestData(Action<bool> responsedCallback)
    {
        responsedCallback.Invoke(true);
    }

    public void Enable()
    {
        // An already enabled view is left alone, so repeated calls do not request data again.
        if (isEnabled)
        {
            return;
        }
        gameObject.SetActive(true);
        isEnabled = true;

        RequestData((isSuccess) =>
        {
            if (isSuccess)
            {
                _OnEnable();
            }
            else
            {
                gameObject.SetActive(false);
                isEnabled = false;
            }
        });
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }

    public void Disable()
    {
        _OnDisable();
        isEnabled = false;
    }
}
